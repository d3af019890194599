#!/usr/bin/env bash
# Builds the example, starts the web service's stand-in on a free loopback port, points ws= in the
# example's local.bsac at it, runs the example and stops the server: ./ejemplo.sh
set -euo pipefail
cd "$(dirname "$0")"
raiz=$PWD
./instalar.sh
dotnet build ejemplo -c Release
salida=$(mktemp)
python3 -u stubs/ws/servidor.py 0 >"$salida" 2>/dev/null &
servidor=$!
trap 'kill $servidor; rm -f "$salida"' EXIT
until [ -s "$salida" ]; do sleep 0.1; done
cd ejemplo/bin/Release/net48
sed -i "s#^\( *\)ws=.*#\1ws=$(head -n 1 "$salida")#" local.bsac
export MONO_IOMAP=all LD_LIBRARY_PATH="$raiz/stubs/win32/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
timeout 120 xvfb-run -a mono Ejemplo.exe
