#!/usr/bin/env bash
# Starts the stats server stand-in on a loopback port, then the example host with the standard
# http_proxy setting pointed at it. Commands are read from standard input.
cd "$(dirname "$0")" || exit 1
port=${STATS_PORT:-8089}
dotnet build example -nologo -v q >/dev/null && dotnet build stubs/StatsServer -nologo -v q >/dev/null || exit 1
dotnet run --no-build --project stubs/StatsServer -- stubs/StatsServer/stats.txt "$port" >/dev/null &
server=$!
trap 'kill $server' EXIT
for _ in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
http_proxy=http://127.0.0.1:$port dotnet run --no-build --project example
