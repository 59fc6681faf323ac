#!/usr/bin/env bash
# Starts the game-server stand-in and the game pointed at it; each line typed is a tap.
cd "$(dirname "$0")"
port=${PORT:-8089}
mono build/GameServer/GameServer.exe "$port" > build/GameServer.log 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
http_proxy=http://127.0.0.1:$port mono build/Start/Start.exe
