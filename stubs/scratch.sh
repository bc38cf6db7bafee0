#!/usr/bin/env bash
# Copies the sample machine (stubs/sample) to the scratch folder DEST, since the program's jobs
# change it: DEST/state (STANDIN_STATE), DEST/registry (MONO_REGISTRY_PATH), DEST/home (HOME,
# which holds Mono's HKCU) and the file tree DEST/C: (kept in git as sample/drive_c, because
# "C:" is no valid file name on Windows). Run the program with DEST as current directory.
# Usage: stubs/scratch.sh DEST      (DEST must not exist yet, or be empty)
set -euo pipefail
[ $# -eq 1 ] || { echo "usage: $0 DEST" >&2; exit 2; }
dest="$1"
sample="$(cd "$(dirname "$0")" && pwd)/sample"
if [ -e "$dest" ] && [ -n "$(ls -A "$dest")" ]; then
    echo "$0: $dest exists and is not empty" >&2
    exit 1
fi
mkdir -p "$dest"
cp -R "$sample/state" "$sample/registry" "$sample/home" "$dest/"
cp -R "$sample/drive_c" "$dest/C:"
