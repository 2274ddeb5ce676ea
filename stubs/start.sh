#!/usr/bin/env bash
# Starts the installer here: builds if needed, starts the stub server on 127.0.0.1:5080 (the address in
# src/App.config), prepares the working folder run/, puts the cmd.exe stand-in on PATH and runs the program
# from run/ under Mono. The stub server stops when the program ends.
# Usage: bash stubs/start.sh [data folder]   (default: stubs/data)
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
[ -f src/bin/Debug/net48/Program.exe ] || dotnet build src/Program.csproj
[ -f stubs/Server/bin/Debug/net10.0/StubServer.dll ] || dotnet build stubs/Server/StubServer.csproj
dotnet stubs/Server/bin/Debug/net10.0/StubServer.dll --urls http://127.0.0.1:5080 "${1:-stubs/data}" &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do
    (echo > /dev/tcp/127.0.0.1/5080) 2>/dev/null && break
    sleep 0.2
done
bash stubs/prepare-drive.sh run
export PATH="$root/stubs/bin:$PATH" CMD_EXE_LOG="$root/run/cmd.log"
cd run
mono ../src/bin/Debug/net48/Program.exe
