#!/usr/bin/env bash
# Installs the Debian packages that are missing (as root) and builds the native stand-ins; used by
# test.sh and ejemplo.sh.
set -euo pipefail
cd "$(dirname "$0")"
paquetes="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-design4.0-cil
  libmono-system-management4.0-cil libgdiplus xvfb xauth"
faltan=$(for p in $paquetes; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
command -v python3 >/dev/null || faltan="$faltan python3"
if [ -n "$faltan" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $faltan
fi
stubs/win32/build.sh
