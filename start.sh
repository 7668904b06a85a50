#!/bin/bash
# Builds ZendaRio and starts it in run/ with its stand-in devices on COM1, COM2 and COM3.
# Usage: ./start.sh [remote job script]   (or REMOTE_JOB=file; default stubs/devices/bulk_job.txt)
# RUN=folder runs elsewhere than run/; ARTIFACTS=folder builds there instead of src/bin.
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)
JOB=$(realpath "${1:-${REMOTE_JOB:-stubs/devices/bulk_job.txt}}") || exit 1

RUN=${RUN:-run}
OUT=src/bin/Debug
if [ -n "${ARTIFACTS:-}" ]; then OUT="$ARTIFACTS/bin/ZendaRio/debug"; BUILDARGS="--artifacts-path $ARTIFACTS"; fi
dotnet build src/ZendaRio.csproj -nologo -v q -clp:ErrorsOnly ${BUILDARGS:-} || exit 1
[ stubs/pty/libptyfix.so -nt stubs/pty/ptyfix.c ] || gcc -shared -fPIC -O2 -o stubs/pty/libptyfix.so stubs/pty/ptyfix.c -ldl || exit 1
mkdir -p "$RUN"
find "$OUT" -mindepth 1 -maxdepth 1 ! -name '*.txt' -exec cp -r {} "$RUN"/ \;
cp -n src/data/* "$RUN"/
export PATH="$ROOT/stubs/bin:$PATH"
cd "$RUN"

pids=""
trap 'kill $pids 2>/dev/null' EXIT
for dev in "COM1 counter_card.py" "COM2 power_unit.py" "COM3 remote_instrument.py $JOB"; do
    set -- $dev
    rm -f "$1" "$1.dev"
    socat pty,link="$1",raw,echo=0 pty,link="$1.dev",raw,echo=0 &
    pids="$pids $!"
    while [ ! -e "$1.dev" ] || [ ! -e "$1" ]; do sleep 0.1; done
    python3 "$ROOT/stubs/devices/$2" "$1.dev" "${3:-}" &
    pids="$pids $!"
done
echo "Stand-ins up: COM1 counter card, COM2 power unit, COM3 remote instrument ($JOB)."

if [ ! -f ZendaRio.exe ]; then
    echo "run/ZendaRio.exe is not built yet; devices stay up until Ctrl-C."
    wait
    exit 0
fi
if [ -z "${DISPLAY:-}" ]; then XVFB="xvfb-run -a"; else XVFB=""; fi
MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/pty/libptyfix.so" $XVFB mono ZendaRio.exe
