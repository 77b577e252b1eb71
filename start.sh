#!/usr/bin/env bash
# Builds and starts networkMonitor with the stand-ins it needs on this machine (see README):
# the vendor's startup server (stubs/startup_server.py on 127.0.0.1, reached through http_proxy)
# and, where no desktop is running (no DISPLAY), Xvfb with trayer as the notification area.
set -eu
cd "$(dirname "$0")"
dotnet build src/networkMonitor.csproj -nologo -v q >&2
pids=""
trap 'kill $pids 2>/dev/null' EXIT
python3 -u stubs/startup_server.py "${NEWEST_BUILD:-1001}" "${STARTUP_PORT:-8089}" & pids="$pids $!"
export http_proxy="http://127.0.0.1:${STARTUP_PORT:-8089}"
if [ -z "${DISPLAY:-}" ]; then
	export DISPLAY=":${XVFB_DISPLAY:-99}"
	Xvfb "$DISPLAY" -screen 0 1024x768x24 & pids="$pids $!"
	sleep 1
	trayer --edge bottom --align right --widthtype request --height 24 & pids="$pids $!"
fi
sleep 0.5
mono src/bin/Debug/net48/networkMonitor.exe
