#!/usr/bin/env bash
# Builds the Windows stand-ins of stubs/ (see stubs/README-standins.md):
#  - stubs/lib/{user32.dll,kernel32.dll,winspool.drv,setupapi.dll,newdev.dll}: one C library
#    (native/winapi.c) under the names of the Windows DLLs; put stubs/lib on LD_LIBRARY_PATH.
#  - links to stubs/bin/pnputil.exe for the name the program runs after its probe,
#    C:\Windows\SYSTEM32\pnputil.exe: Mono looks that literal name up on PATH, then runs it with
#    its backslashes turned into slashes. So stubs/bin gets both the entry named
#    "C:\Windows\SYSTEM32\pnputil.exe" and the file stubs/bin/C:/Windows/SYSTEM32/pnputil.exe.
#    Put stubs/bin on PATH.
# Idempotent; nothing it makes is committed (stubs/lib is ignored).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
lib="$here/lib"
mkdir -p "$lib"
gcc -shared -fPIC -O2 -Wall -Wextra -o "$lib/libwinapi-standin.so" "$here/native/winapi.c"
for name in user32.dll kernel32.dll winspool.drv setupapi.dll newdev.dll; do
    ln -sfn libwinapi-standin.so "$lib/$name"
done
chmod +x "$here/bin/pnputil.exe"
ln -sfn pnputil.exe "$here/bin/C:\\Windows\\SYSTEM32\\pnputil.exe"
mkdir -p "$here/bin/C:/Windows/SYSTEM32"
ln -sfn ../../../pnputil.exe "$here/bin/C:/Windows/SYSTEM32/pnputil.exe"
echo "stand-ins built in $lib"
