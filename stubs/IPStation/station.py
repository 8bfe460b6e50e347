#!/usr/bin/env python3
"""Stands in for the IP intercom stations that IPLibrary (part 016) finds and configures.

Each station answers, on one Ethernet interface (raw AF_PACKET socket), ARP who-has for its own
IP and for 255.255.255.255 (the discovery broadcast) and the UDP 16399 protocol (2-byte message
type, then data) from settings kept in memory: what is written is kept and read back, a factory
reset restores the defaults.

An intercom server (IntercomServer, argument "is:MAC=IP,NR,TYPE") answers the same protocol, but the
IS query's ARP who-has 255.255.255.254 instead of the station scan's 255.255.255.255; it answers its
number as call number and its type as firmware type, and keeps an IP tunnel (an extra address set
by InfoWrite TunnelIP, with the writer's MAC as owner) that it answers ARP for and reads back.

usage: station.py IFACE MAC[=IP] [MAC[=IP] ...] [is:MAC=IP,NR,TYPE ...]
       (IP: the address it starts with, else the default)
"""
import socket
import struct
import sys

PORT = 16399
BROADCAST = b'\xff' * 6


def ip4(text):
    return socket.inet_aton(text)


def ip_checksum(header):
    s = sum(struct.unpack('!10H', header))
    s = (s >> 16) + (s & 0xFFFF)
    s += s >> 16
    return (~s) & 0xFFFF


class Station:
    def __init__(self, mac, ip=None):
        self.mac = bytes.fromhex(mac.replace(':', ''))
        self.factory_default()
        if ip:
            self.sys[0:4] = ip4(ip)
        self.firmware = bytearray()

    def factory_default(self):
        # network block as SystemRead 04 20 returns it (frame bytes 48..103): IP, router, central,
        # subnet, fallback IP, fallback port, fallback port 3, fallback IP 3, 4 free bytes, then
        # first port, speed/duplex, DHCP, dynamic login, GARP bits, VLAN tag, boot mode
        self.sys = bytearray(56)
        self.sys[0:16] = ip4('192.168.1.21') + ip4('192.168.1.1') + ip4('192.168.1.10') + ip4('255.255.255.0')
        self.sys[32:34] = struct.pack('!H', 5000)
        # SNMP block (SystemRead 08 00): IP, mask, trap IP 1, trap IP 2, trap ports 1 and 2, on/off
        self.snmp = bytearray(56)
        self.snmp[4:8] = ip4('255.255.255.0')
        self.snmp[16:20] = struct.pack('!HH', 162, 162)
        # info entries by info type: description, call number, password, colour, host name,
        # credentials (6 hash bytes + 32 name bytes), RFPI
        self.info = {1: 'IP-Station'.encode('utf-16-le'), 2: b'', 3: b'', 4: b'\xff\xff\xff',
                     5: b'ipstation', 6: bytes(38), 7: bytes(10)}

    @property
    def ip(self):
        return bytes(self.sys[0:4])

    def udp_frame(self, dst_mac, dst_ip, msg_type, data):
        udp = struct.pack('!HHHH', PORT, PORT, 8 + 2 + len(data), 0) + struct.pack('!H', msg_type) + data
        head = struct.pack('!BBHHHBBH4s4s', 0x45, 0, 20 + len(udp), 1, 0, 32, 17, 0, self.ip, dst_ip)
        head = head[:10] + struct.pack('!H', ip_checksum(head)) + head[12:]
        return dst_mac + self.mac + b'\x08\x00' + head + udp

    def arp_answer(self, target_ip):
        """The address an ARP who-has target_ip is answered with, or None."""
        return self.ip if target_ip in (self.ip, b'\xff\xff\xff\xff') else None

    def handle_arp(self, frame):
        op, sender_mac, sender_ip, target_ip = struct.unpack('!6xH6s4s6x4s', frame[14:42])
        answer_ip = self.arp_answer(target_ip)
        if op != 1 or answer_ip is None:
            return None
        arp = struct.pack('!HHBBH6s4s6s4s', 1, 0x0800, 6, 4, 2, self.mac, answer_ip, sender_mac, sender_ip)
        return sender_mac + self.mac + b'\x08\x06' + arp

    def handle_udp(self, frame):
        """Returns the reply frame (or None) to one request: the message type is at 42..43."""
        udp_len = struct.unpack('!H', frame[38:40])[0]
        msg_type = struct.unpack('!H', frame[42:44])[0]
        data = frame[44:34 + udp_len]
        mac, ip = frame[6:12], frame[26:30]

        def reply(reply_type, payload):
            return self.udp_frame(mac, ip, reply_type, payload)

        if msg_type == 0x60:    # RuntimeInfoRead: card type, firmware version/beta, init status
            # (idle: not logged in at a server), station class, login info (type, station type, ...)
            info = bytes([0x00, 0x41, 0x00, 0, 0x02, 0, 0x04, 0x10, 0x10, 0, 0x02, 0, 0, 0])
            return reply(0x61, bytes([data[0], len(info)]) + info)
        if msg_type == 0x40:    # InfoRead: info type, length, data
            value = self.info.get(data[0], b'')
            return reply(0x41, bytes([data[0], len(value)]) + value)
        if msg_type == 0x50:    # InfoWrite: info type, length (0 = empty), data
            self.info[data[0]] = bytes(data[2:2 + data[1]])
            return None
        if msg_type == 0xB0:    # LongSoftwareVersion: major, minor, build, type text (UTF-16)
            text = 'IP-Station'.encode('utf-16-le')
            return reply(0xB1, bytes([0, 4 + len(text), 4, 1]) + struct.pack('!H', 27) + text)
        if msg_type == 0xC0:    # FirmwareTypeName: firmware type, name (ASCII)
            return reply(0xC1, bytes([0, 1 + 11, 1]) + b'IoIP-Device')
        if msg_type == 0xD0:    # RedundancyState: states of the three connections at 48..50
            return reply(0xD1, bytes([0, 5, 0, 0, 1, 0, 0]))
        if msg_type == 0x20:    # SystemRead FF FF <block>: the 104-byte frame with the block
            block = {b'\x04\x20': self.sys, b'\x08\x00': self.snmp}.get(bytes(data[2:4]))
            return None if block is None else reply(0x21, b'\xff\xff' + bytes(data[2:4]) + bytes(block))
        if msg_type == 0x30:    # SystemWrite FF FF <block> <length>: addresses, port block, SNMP
            values = data[6:6 + data[5]]
            start, target = {b'\x04\x20': (0, self.sys), b'\x04\x40': (32, self.sys),
                             b'\x08\x00': (0, self.snmp)}.get(bytes(data[2:4]), (None, None))
            if target is not None:
                target[start:start + len(values)] = values
            return None
        if msg_type == 0x70:    # SetFactoryDefault: answer success, then back to the defaults
            answer = reply(0x71, bytes([0, 1]))
            self.factory_default()
            return answer
        if msg_type == 0x80:    # Download: 0x50 start, 0x90 <len> <address> <data>: next address
            if data[0] == 0x50:
                self.firmware = bytearray()
                return reply(0x81, bytes([0x90, 4, 0, 0, 0, 0]))
            if data[0] == 0x90:
                length, address = data[1], struct.unpack('!I', data[2:6])[0]
                self.firmware[address:address + length] = data[6:6 + length]
                return reply(0x81, bytes([0x90, 4]) + struct.pack('!I', address + length))
            return None
        if msg_type in (0x10, 0x90):    # SystemStart, RebootWithDelay: settings stay as written
            print('%s restart (firmware %d bytes)' % (self.mac.hex(':'), len(self.firmware)), flush=True)
        return None


class IntercomServer(Station):
    def __init__(self, mac, address):
        ip, self.number, self.type = address.split(',')
        self.tunnel = bytes(14)   # tunnel IP, its mask, owner MAC; 0.0.0.0 = none
        Station.__init__(self, mac, ip)
        self.info[1] = ('IS %s' % self.number).encode('utf-16-le')
        self.info[2] = self.number.encode('utf-16-le')

    def arp_answer(self, target_ip):
        if any(self.tunnel[0:4]) and target_ip == self.tunnel[0:4]:
            return target_ip
        return self.ip if target_ip in (self.ip, b'\xff\xff\xff\xfe') else None

    def handle_udp(self, frame):
        msg_type, data = struct.unpack('!H', frame[42:44])[0], frame[44:]
        if msg_type == 0x40 and data[0] == 8:   # InfoRead TunnelIP
            return self.udp_frame(frame[6:12], frame[26:30], 0x41, bytes([8, 14]) + self.tunnel)
        if msg_type == 0x50 and data[0] == 8:   # InfoWrite TunnelIP: address, mask (0.0.0.0 closes it)
            self.tunnel = bytes(data[2:10]) + frame[6:12] if any(data[2:6]) else bytes(14)
            print('%s tunnel %s' % (self.mac.hex(':'), socket.inet_ntoa(self.tunnel[0:4])), flush=True)
            return None
        if msg_type == 0xC0:    # FirmwareTypeName: the server type
            return self.udp_frame(frame[6:12], frame[26:30], 0xC1, bytes([0, 1 + 2, int(self.type)]) + b'IS')
        return Station.handle_udp(self, frame)


def main():
    iface = sys.argv[1]
    stations = [IntercomServer(*arg[3:].split('=')) if arg.startswith('is:') else Station(*arg.split('='))
                for arg in sys.argv[2:]]
    sock = socket.socket(socket.AF_PACKET, socket.SOCK_RAW, socket.htons(0x0003))
    sock.bind((iface, 0))
    print('stations on %s: %s' % (iface, ', '.join('%s %s' % (s.mac.hex(':'), socket.inet_ntoa(s.ip)) for s in stations)), flush=True)
    while True:
        frame = sock.recv(2048)
        if len(frame) < 42:
            continue
        for station in stations:
            if frame[0:6] not in (station.mac, BROADCAST) or frame[6:12] == station.mac:
                continue
            answer = None
            if frame[12:14] == b'\x08\x06':
                answer = station.handle_arp(frame)
            elif frame[12:14] == b'\x08\x00' and frame[23] == 17 and frame[36:38] == struct.pack('!H', PORT) \
                    and len(frame) >= 44:
                answer = station.handle_udp(frame)
            if answer:
                sock.send(answer)


if __name__ == '__main__':
    main()
