#!/usr/bin/env python3
# Stands in for the power unit (UPS) on COM2. Usage: power_unit.py <pty>
# Answers "Ping", "getstatus" and "poweroff ..." lines and sends
# "$status blips=<n> sec=<s> button=0\r" twice a second once the program has sent a line
# (a real unit's lines sent before the port is open are lost; a pty would keep them).
# blips is 1 while a file POWER_OUT exists in the current folder (mains outage), else 0.
# sec is the unit's clock, run 100 times fast so that the program's limit of 1000 passes
# 10 s into an outage.
import os, select, sys, time

fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
answers = {'Ping': '$ping OK', 'getstatus': '$getstatus OK', 'poweroff': '$poweroff OK'}
start = time.time()
next_status = None
buf = ''
while True:
    if select.select([fd], [], [], 0.05)[0]:
        buf += os.read(fd, 256).decode('ascii', 'replace').replace('\n', '')
    while '\r' in buf:
        line, buf = buf.split('\r', 1)
        print('PC> ' + line, flush=True)
        next_status = next_status or time.time()
        word = line.split(' ')[0]
        if word in answers:
            os.write(fd, (answers[word] + '\r').encode())
    now = time.time()
    if next_status and now >= next_status:
        next_status = now + 0.5
        blips = 1 if os.path.exists('POWER_OUT') else 0
        os.write(fd, ('$status blips=%d sec=%d button=0\r' % (blips, (now - start) * 100)).encode())
