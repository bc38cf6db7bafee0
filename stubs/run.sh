#!/usr/bin/env bash
# Runs a command on a fresh scratch copy of the sample machine, with the Windows stand-ins in
# place: STANDIN_STATE, MONO_REGISTRY_PATH and HOME point into the copy, stubs/lib is on
# LD_LIBRARY_PATH, stubs/bin on PATH, the copy is the current directory, and the command runs
# on the display DISPLAY names, or under xvfb-run where DISPLAY is unset. SCRATCH names the
# copy's folder (default: scratch/ in the checkout); it is emptied first.
# Usage: stubs/run.sh COMMAND [ARGS...]
set -euo pipefail
stubs="$(cd "$(dirname "$0")" && pwd)"
scratch="${SCRATCH:-$stubs/../scratch}"
[ -e "$stubs/lib/winspool.drv" ] || bash "$stubs/build.sh" >/dev/null
rm -rf "$scratch"
bash "$stubs/scratch.sh" "$scratch"
scratch="$(cd "$scratch" && pwd)"
# dotnet, NuGet and the display's key keep their own folders when HOME moves to the copy.
export DOTNET_CLI_HOME="${DOTNET_CLI_HOME:-$HOME}" NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export XAUTHORITY="${XAUTHORITY:-$HOME/.Xauthority}"
export STANDIN_STATE="$scratch/state" MONO_REGISTRY_PATH="$scratch/registry" HOME="$scratch/home"
export SAMPLE_MACHINE="$stubs/sample" SCRATCH="$scratch"
# Temporary files stay beside the copy, apart from other runs'.
export TMPDIR="$scratch-tmp"
rm -rf "$TMPDIR"; mkdir -p "$TMPDIR"
export LD_LIBRARY_PATH="$stubs/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" PATH="$stubs/bin:$PATH"
cd "$scratch"
if [ -n "${DISPLAY:-}" ]; then exec "$@"; fi
exec xvfb-run -a "$@"
