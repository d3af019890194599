#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds the library, its stand-ins and the tests, and
# runs the tests under Mono and Xvfb. Run as root on a clean checkout: ./test.sh
set -euo pipefail
cd "$(dirname "$0")"
paquetes="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-design4.0-cil
  libmono-system-management4.0-cil libgdiplus xvfb xauth"
faltan=$(for p in $paquetes; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$faltan" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $faltan
fi
stubs/win32/build.sh
dotnet build tests/ObroTor.Tests -c Release
# Backslash paths for managed file calls, and the native stand-ins for Windows' DLLs.
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/stubs/win32/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
cd tests/ObroTor.Tests/bin/Release/net48
timeout 300 xvfb-run -a mono ObroTor.Tests.exe
