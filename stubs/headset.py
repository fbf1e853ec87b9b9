#!/usr/bin/env python3
"""Stands in for the brainwave headset, a device: it speaks the ThinkGear serial protocol on a pseudo-terminal.

Prints the device path, then sends the current readings once a second. Lines on standard input set new
readings (signal=0 attention=60 meditation=40; blink=150 is sent once). Each byte received is printed as
"received 0xNN". Ends at the end of its input.
"""
import os, pty, select, sys, time, tty

CODES = {"signal": 0x02, "attention": 0x04, "meditation": 0x05, "blink": 0x16}

master, slave = pty.openpty()
tty.setraw(slave)
os.set_blocking(master, False)
print(os.ttyname(slave), flush=True)
readings = {"signal": 0, "attention": 50, "meditation": 50}


def send(rows):
    payload = bytes(b for name, value in rows for b in (CODES[name], value))
    try:
        os.write(master, bytes([0xAA, 0xAA, len(payload)]) + payload + bytes([~sum(payload) & 0xFF]))
    except BlockingIOError:  # nobody reads the port and its buffer is full
        pass


due = time.monotonic()
while True:
    if time.monotonic() >= due:
        send(readings.items())
        due = time.monotonic() + 1
    ready, _, _ = select.select([sys.stdin, master], [], [], max(0, due - time.monotonic()))
    if master in ready:
        for b in os.read(master, 64):
            print("received 0x%02X" % b, flush=True)
    if sys.stdin in ready:
        line = sys.stdin.readline()
        if not line:
            break
        rows = {name: int(value) for name, value in (word.split("=") for word in line.split())}
        if "blink" in rows:
            send([("blink", rows.pop("blink"))])
        readings.update(rows)
