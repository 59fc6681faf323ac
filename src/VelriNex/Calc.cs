/*
 * Static BigDecimal formulas turn a level, character id or purchase count into tap damage,
 * character damage, purchase costs and a power of ten. Every method reads only its arguments and
 * the static multipliers, so calls can come in any order.
 */
using UnityEngine;
using System.Numerics;

namespace VelriNex
{
	public static class Calc
    {
        private static BigDecimal d1_150 = 1.15;
        private static BigDecimal d1_075 = 1.075;
        private static BigDecimal d0_904 = 0.904;
        private static BigDecimal d0_019 = 0.019;
        private static BigDecimal d1_570 = 1.57;
        private static BigDecimal d18_50 = 18.5;
        private static BigDecimal d0_00045 = 0.00045;
        private static BigDecimal d1_170 = 1.17;
        private static BigDecimal d1_050 = 1.05;
        private static BigDecimal d0_020 = 0.02;
        private static BigDecimal d1_333 = 1.333;

        public static BigDecimal GetTapDamage(BigInteger level)
        {
            // level 10 gives 10 * 1.05^10, about 16.3.
            return level * BigDecimal.Pow(d1_050, level);
        }

        public static BigDecimal GetCharaDamage(BigInteger id, BigInteger level, BigDecimal init)
        {
            // 1.075^(level-1) is applied twice, through damage1 and damage2.
            BigDecimal damage1 = init * BigDecimal.Pow(d1_075, level - 1);
            BigDecimal damage2 = BigDecimal.Pow(d1_075, (level - 1));
            BigDecimal damage3 = 0;
            if (id <= 15)
            {
                // For id 1 the second factor is 0.981^1. The first factor shrinks by 0.904 for
                // each level above 1.
                damage3 = BigDecimal.Pow(d0_904, (level - 1)) * BigDecimal.Pow((1 - d0_019 * id), id);
            }
            else if (id > 15)
            {
                // Above 15 the base stays at 0.715, but the exponent is still id.
                damage3 = BigDecimal.Pow(d0_904, (level - 1)) * BigDecimal.Pow((1 - d0_019 * 15), id);
            }

            // Per level the product grows by 1.075 * 1.075 * 0.904, about 1.045, so damage rises
            // slowly. 1.333 then scales the whole result.
            return damage1 * damage2 * damage3 * d1_333;
        }

        public static BigDecimal CostChara(BigDecimal init, BigInteger num)
        {
            // num 1 costs init; each further num costs 15% more.
            return init * BigDecimal.Pow(d1_150, num - 1);
        }

        public static BigDecimal CostItem(BigDecimal init, BigInteger num)
        {
            // Items grow 7.5% per purchase, half the characters' rate; num 3 costs init *
            // 1.155625.
            return init * BigDecimal.Pow(d1_075, num - 1);
        }

        public static BigDecimal ReturnDebt(int num)
        {
            // num 11 gives 1, num 9 gives 100.
            return BigDecimal.Pow(10, 11 - num);
        }
    }
}
