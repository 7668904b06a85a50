#!/bin/bash
# Builds ZendaRio and its tests, then runs every test under Mono and Xvfb.
# Installs what is missing first. Ends with a line "N passed, N failed".
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)

need=""
command -v mono >/dev/null || need="$need mono-devel"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
command -v socat >/dev/null || need="$need socat"
command -v gcc >/dev/null || need="$need gcc"
if [ -n "$need" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null || exit 1
fi

if [ -f stubs/pty/ptyfix.c ]; then
    gcc -shared -fPIC -O2 -o stubs/pty/libptyfix.so stubs/pty/ptyfix.c -ldl || exit 1
    export LD_PRELOAD="$ROOT/stubs/pty/libptyfix.so"
fi

dotnet build tests/ZendaRio.Tests/ZendaRio.Tests.csproj -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }

RUNNER="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# The tests get a home of their own with a Desktop folder: Mono's file dialog keeps the folder
# it last used in ~/.mono (a test's run folder, removed after the test) and falls back to the
# Desktop folder once that is gone, which a new machine's home lacks.
TESTHOME=/tmp/zendario-home
rm -rf "$TESTHOME" && mkdir -p "$TESTHOME/Desktop"
HOME=$TESTHOME xvfb-run -a mono "$RUNNER" tests/ZendaRio.Tests/bin/Debug/ZendaRio.Tests.dll -parallel none -noshadow "$@" | tee /tmp/zendario-test.log
rc=${PIPESTATUS[0]}
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" /tmp/zendario-test.log | tail -1)
if [ -z "$line" ]; then echo "0 passed, 1 failed"; exit 1; fi
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
