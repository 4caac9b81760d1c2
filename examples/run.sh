#!/usr/bin/env bash
# The start: builds, packs the bundles, starts the game server stand-in on the port that
# Assets/StreamingAssets/config.txt names, runs the host with a loader until the game's Main starts
# or a time-out, prints what the loader showed, and stops the server.
# Usage: bash examples/run.sh [GameLoader|StartAndroid|miniLoader]   (default GameLoader)
set -euo pipefail
cd "$(dirname "$0")/.."
loader="${1:-GameLoader}"

dotnet build Assembly-CSharp.sln -nologo -v q
python3 - <<'PY'
import os, zipfile
def pack(out, entry, source):
    os.makedirs(os.path.dirname(out), exist_ok=True)
    with zipfile.ZipFile(out, 'w') as z:
        z.write(source, entry)
main = 'stubs/Main/bin/Debug/net10.0/Main.dll'
pack('Assets/StreamingAssets/a_pp.dp', 'Main.bytes', main)
pack('Assets/StreamingAssets/Main.assetbundle', 'Main.bytes', main)
pack('stubs/GameServer/data/download/a_pp.dp', 'Main.bytes', main)
pack('Assets/StreamingAssets/setup/all.tse', 'C4_UniversalView_DSP_EL.ttf', 'Assets/Fonts/C4_UniversalView_DSP_EL.ttf')
PY

persistent=$(mktemp -d)
port=$(cut -d';' -f1 Assets/StreamingAssets/config.txt | cut -d: -f2 | tr -d '\r\n')
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" stubs/GameServer/data &
server=$!
trap 'kill $server 2>/dev/null || true; rm -rf "$persistent"' EXIT
for _ in $(seq 1 100); do
    python3 -c "import socket,sys; socket.create_connection(('127.0.0.1', $port), 0.2)" 2>/dev/null && break
    sleep 0.1
done

UNITY_DATA_PATH=Assets UNITY_PERSISTENT_PATH="$persistent" dotnet examples/Host/bin/Debug/net10.0/Host.dll "$loader"
