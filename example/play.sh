#!/usr/bin/env bash
# Builds, starts the game server stand-in on 127.0.0.1 with its seed data, plays the game against it
# with the commands typed on standard input, and stops the server when the game ends.
set -e
cd "$(dirname "$0")/.."
port=${PORT:-8938}
dotnet build stubs/Server -nologo -v q >&2
dotnet build example -nologo -v q >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" >&2 &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/127.0.0.1/"$port") 2>/dev/null; do sleep 0.2; done
dotnet example/bin/Debug/net10.0/Start.dll "http://127.0.0.1:$port"
