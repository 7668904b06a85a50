#!/usr/bin/env python3
# Stands in for the remote instrument on COM3. Usage: remote_instrument.py <pty> <job script>
# Sends 0x05 each second until the program answers 0x06, then sends 0x06 (connected). Then
# sends each line of the job script as one frame ended by 0x03, one second apart; a line
# "wait <seconds>" pauses longer, blank lines and lines starting with '#' are skipped.
# Prints every frame the program sends, as "PC> <frame>".
import os, select, sys, time

fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
buf = b''


def receive(timeout):
    global buf
    end = time.time() + timeout
    while time.time() < end:
        if select.select([fd], [], [], max(0, end - time.time()))[0]:
            buf += os.read(fd, 256)
            while b'\x03' in buf:
                frame, buf = buf.split(b'\x03', 1)
                print('PC> ' + frame.decode('ascii', 'replace').lstrip('\x06'), flush=True)


while b'\x06' not in buf:
    os.write(fd, b'\x05')
    end = time.time() + 1
    while b'\x06' not in buf and time.time() < end:
        if select.select([fd], [], [], 0.1)[0]:
            buf += os.read(fd, 256)
os.write(fd, b'\x06')
buf = b''
print('connected', flush=True)
receive(1)
for line in open(sys.argv[2]):
    line = line.strip()
    if not line or line.startswith('#'):
        continue
    if line.startswith('wait '):
        receive(float(line[5:]))
        continue
    os.write(fd, line.encode('ascii') + b'\x03')
    print('PC< ' + line, flush=True)
    receive(1)
receive(1e9)
