#!/usr/bin/env python3
# Stands in for the counter card on COM1 (turntable feeder, seed counter, chute valve,
# envelope sensor). Usage: counter_card.py <pty>
# Frames both ways: [length, seq, cmd or status, data..., check]; the check byte makes the
# frame's bytes add up to 0 modulo 256. Ints are 4 bytes little-endian.
# At the dump speed (ZendaRio's 200, sent as 500) the hopper runs dry after 1 s; setting
# another speed refills it.
import os, select, sys, time

fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
speed = delay = outputs = 0
count = 0.0
valve = 2                 # 2 open, 4 closed (CounterCard.OpenValve/CloseValve)
target = None             # armed by 21/22: close the valve at this count
zero = False              # 22: zero the counter at that close
envelope = None           # time the envelope sensor starts reading 1
dry = None                # time the hopper runs dry during a dump
last = time.time()
buf = b''


def reply(seq, n, data=b''):
    frame = (bytes([n, seq, 0]) + data).ljust(n - 1, b'\0')
    os.write(fd, frame + bytes([-sum(frame) & 255]))


def int4(v):
    return int(v).to_bytes(4, 'little')


def handle(f):
    global speed, delay, outputs, count, valve, target, zero, dry
    n, seq, cmd = f[0], f[1], f[2]
    val = int.from_bytes(f[3:7], 'little') if n == 8 else 0
    if cmd == 3:
        reply(seq, 8, bytes([outputs, 0, 0]))
    elif cmd == 4:
        outputs = outputs & ~(1 << f[3]) | (f[4] & 1) << f[3]
        reply(seq, 4)
    elif cmd == 16:
        speed = val
        dry = time.time() + 1 if speed == 500 else None
        reply(seq, 8, int4(speed))
    elif cmd == 17:
        reply(seq, 8, int4(speed))
    elif cmd == 18:
        reply(seq, 8, int4(count))
    elif cmd == 19:
        count = val
        reply(seq, 4)
    elif cmd == 20:
        valve = 4
        reply(seq, 4)
    elif cmd in (21, 22):
        target, zero = val, cmd == 22
        reply(seq, 4)
    elif cmd == 23:
        valve = 2
        reply(seq, 4)
    elif cmd == 24:
        reply(seq, 5, bytes([valve]))
    elif cmd == 25:
        now = time.time()
        reply(seq, 5, bytes([1 if envelope and envelope <= now < envelope + 0.5 else 0]))
    elif cmd == 26:
        reply(seq, 5, b'\0')
    elif cmd == 27:
        delay = val
        reply(seq, 4)
    elif cmd == 28:
        reply(seq, 8, int4(delay))
    else:                 # 1 ping, 5 set DAC, 6 read ADC, 7 calibrate
        reply(seq, 4)


while True:
    if select.select([fd], [], [], 0.01)[0]:
        buf += os.read(fd, 256)
    while buf and len(buf) >= buf[0]:
        handle(buf[:buf[0]])
        buf = buf[buf[0]:]
    now = time.time()
    if dry is None or now < dry:
        count += speed / 10.0 * (now - last)     # seeds per second grow with the speed
    last = now
    if target is not None and count >= target:
        valve = 4
        if zero:
            count = 0.0
        target = None
        envelope = now + 1.0
