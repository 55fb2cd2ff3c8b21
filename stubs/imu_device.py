#!/usr/bin/env python3
"""Stand-in for the IMU sensor on a serial line, for runs and tests without the device.

python3 imu_device.py PORTNO PACKETS_FILE [--prod NAME] [--version N] [--serial TEXT] [--checksum]

Opens a pseudo-terminal and links it as COM<PORTNO> in the working directory, then answers the
sensor's 3-byte UART commands: [0x80 | register, value, 0x0D] writes a register, [register,
0x00, 0x0D] reads one and is answered with [register, high, low, 0x0D]. Register 0x7E selects
the window. Window 1 holds the product ID (0x6A-0x70), version (0x72) and serial number
(0x74-0x7A), two ASCII characters a register, low byte first. In window 0, writing 0x01 to 0x03
starts sampling and 0x02 stops it. On start one burst packet is sent for each line of
PACKETS_FILE: 0x80, the line's hex fields (4 digits a 16-bit field, 8 a 32-bit one), with
--checksum the 16-bit sum of the fields' 16-bit words, and 0x0D.
"""
import argparse
import os
import signal
import sys
import threading
import time
import tty

WINDOW = 0x7E


def text_registers(first, text):
    """Two characters a register, low byte first, padded with spaces to four registers."""
    text = text.ljust(8)[:8].encode('ascii')
    return {first + 2 * i: text[2 * i] | text[2 * i + 1] << 8 for i in range(4)}


def burst_packet(line, checksum):
    data = b''.join(bytes.fromhex(token) for token in line.split())
    packet = b'\x80' + data
    if checksum:
        words = sum(int.from_bytes(data[i:i + 2], 'big') for i in range(0, len(data), 2))
        packet += (words & 0xFFFF).to_bytes(2, 'big')
    return packet + b'\r'


class Device:
    def __init__(self, master, packets, args):
        self.master = master
        self.packets = packets
        self.window = 0
        self.registers = {1: text_registers(0x6A, args.prod), 0: {}}
        self.registers[1].update(text_registers(0x74, args.serial))
        self.registers[1][0x72] = args.version
        self.sampling = threading.Event()

    def send_packets(self):
        for packet in self.packets:
            if not self.sampling.is_set():
                return
            os.write(self.master, packet)
            time.sleep(0.001)

    def command(self, cmd):
        register, value = cmd[0] & 0x7F, cmd[1]
        if cmd[0] & 0x80:
            if register == WINDOW:
                self.window = value
            elif self.window == 0 and register == 0x03 and value == 0x01:
                self.sampling.set()
                threading.Thread(target=self.send_packets, daemon=True).start()
            elif self.window == 0 and register == 0x03 and value == 0x02:
                self.sampling.clear()
        else:
            word = self.registers.get(self.window, {}).get(register, 0)
            os.write(self.master, bytes([register, word >> 8 & 0xFF, word & 0xFF, 0x0D]))

    def run(self):
        pending = b''
        while True:
            pending += os.read(self.master, 256)
            while len(pending) >= 3:
                if pending[2] != 0x0D:
                    pending = pending[1:]
                    continue
                self.command(pending[:3])
                pending = pending[3:]


def main():
    parser = argparse.ArgumentParser(description='IMU sensor stand-in on a pseudo-terminal')
    parser.add_argument('portno', type=int)
    parser.add_argument('packets_file')
    parser.add_argument('--prod', default='G365PDF0')
    parser.add_argument('--version', type=int, default=1)
    parser.add_argument('--serial', default='00000001')
    parser.add_argument('--checksum', action='store_true')
    args = parser.parse_args()

    with open(args.packets_file) as f:
        packets = [burst_packet(line, args.checksum) for line in f if line.strip()]

    master, slave = os.openpty()
    tty.setraw(slave)
    link = 'COM%d' % args.portno
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)

    def stop(*_):
        if os.path.lexists(link):
            os.remove(link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    Device(master, packets, args).run()


if __name__ == '__main__':
    main()
