#!/usr/bin/env bash
# Installs what is missing, builds the library, its stand-ins and the tests, and runs the tests
# under Mono and Xvfb. Run as root on a clean checkout: ./test.sh
set -euo pipefail
cd "$(dirname "$0")"
./instalar.sh
dotnet build tests/ObroTor.Tests -c Release
# Backslash paths for managed file calls, and the native stand-ins for Windows' DLLs.
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/stubs/win32/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
cd tests/ObroTor.Tests/bin/Release/net48
timeout 300 xvfb-run -a mono ObroTor.Tests.exe
