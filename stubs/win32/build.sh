#!/usr/bin/env bash
# Builds the Windows stand-ins of this folder into stubs/win32/bin (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -o bin/libwinspool.so winspool.c
gcc -shared -fPIC -O2 -o bin/libuser32.so user32.c
gcc -shared -fPIC -O2 -o bin/libkernel32.so kernel32.c
gcc -shared -fPIC -O2 -o bin/libole32.dll.so ole32.c -ldl
