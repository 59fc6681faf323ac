#!/usr/bin/env bash
# Builds everything and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" build/Tests/Tests.dll -parallel none
