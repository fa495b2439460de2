#!/usr/bin/env bash
# Starts the score server stand-in on a loopback port, then the example with http_proxy pointed at
# it, so the scripts' server addresses reach this machine. PORT (5055) and VERSION (the server's
# current game version, 1) may be set.
set -e
cd "$(dirname "$0")/.."
port=${PORT:-5055}
dotnet build example/Example.csproj -v q -nologo >&2
dotnet build stubs/ScoreServer/ScoreServer.csproj -v q -nologo >&2
dotnet stubs/ScoreServer/bin/Debug/net10.0/ScoreServer.dll --urls "http://127.0.0.1:$port" --version "${VERSION:-1}" --Logging:LogLevel:Default=Warning >&2 &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
