#!/usr/bin/env bash
# Starts the app: the back end's stand-in (stubs/Server) in the background, unless a back end already
# answers on ESERVICE_PORT, then the Android host's stand-in (stubs/AndroidHost) with its text screen.
set -euo pipefail
cd "$(dirname "$0")"
export ESERVICE_PORT="${ESERVICE_PORT:-5080}"
for p in Server AndroidHost; do dotnet build -nologo -v q stubs/$p >/dev/null || dotnet build stubs/$p; done
if ! (exec 3<>/dev/tcp/127.0.0.1/$ESERVICE_PORT) 2>/dev/null; then
  dotnet stubs/Server/bin/Debug/net10.0/eServiceServer.dll &
  server=$!
  trap 'kill $server 2>/dev/null' EXIT
  until (exec 3<>/dev/tcp/127.0.0.1/$ESERVICE_PORT) 2>/dev/null; do sleep 0.2; done
fi
dotnet stubs/AndroidHost/bin/Debug/net10.0/AndroidHost.dll
