#!/usr/bin/env bash
# Starts the HR server stand-in (stubs/HrServer) and the app on the Android stand-in
# (stubs/Launcher) together. The app's data (OBVERIA_DATA) and the server's store
# (OBVERIA_SERVER_DATA) are kept in a scratch folder, so a second start finds the sign-in of the
# first; remove the folder for a first start. The server stops when the app stops (Ctrl+C).
set -e
cd "$(dirname "$0")"
scratch="${OBVERIA_RUN_DIR:-${TMPDIR:-/tmp}/obveria-run}"
export OBVERIA_DATA="${OBVERIA_DATA:-$scratch/app}"
export OBVERIA_SERVER_DATA="${OBVERIA_SERVER_DATA:-$scratch/server}"
export OBVERIA_SERVER_URLS="${OBVERIA_SERVER_URLS:-http://127.0.0.1:5080}"
export OBVERIA_BASE_URL="$OBVERIA_SERVER_URLS/"
mkdir -p "$OBVERIA_DATA" "$OBVERIA_SERVER_DATA"

dotnet build stubs/Launcher/Launcher.csproj -v q -nologo
dotnet run --project stubs/HrServer > "$scratch/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; wait $server 2>/dev/null' EXIT
hostport="${OBVERIA_SERVER_URLS#http://}"
until (exec 3<>"/dev/tcp/${hostport%%:*}/${hostport##*:}") 2>/dev/null; do
  kill -0 $server 2>/dev/null || { cat "$scratch/server.log"; exit 1; }
  sleep 0.5
done
echo "HR server on $OBVERIA_SERVER_URLS (log: $scratch/server.log); app data in $OBVERIA_DATA"
dotnet run --no-build --project stubs/Launcher
