#!/bin/bash
# Stands in for a LAN with IP intercom stations: makes a network namespace "ipstation" and a veth
# pair (host side vipst0, 192.168.1.10/24; the stations' side vipst1 inside the namespace, with no
# address of its own), starts five stand-in stations (station.py; four with the vendor OUI
# 00:0C:AB, one without) and two intercom servers (IS 12 in the host's subnet, IS 14 in another one,
# 10.1.2.0/24, reached through an IP tunnel) on vipst1 and prints the host-side interface name, the
# adapter to choose in the program. Needs root. stop.sh undoes it. The stations log to /tmp/ipstation.log.
set -e
dir="$(cd "$(dirname "$0")" && pwd)"
"$dir/stop.sh" 2>/dev/null || true
ip netns add ipstation
ip link add vipst0 type veth peer name vipst1
ip link set vipst1 netns ipstation
sysctl -qw net.ipv6.conf.vipst0.disable_ipv6=1
ip netns exec ipstation sysctl -qw net.ipv6.conf.vipst1.disable_ipv6=1
ip addr add 192.168.1.10/24 dev vipst0
ip link set vipst0 up
ip netns exec ipstation ip link set vipst1 up
ip netns exec ipstation python3 -u "$dir/station.py" vipst1 00:0C:AB:10:00:01 00:0C:AB:10:00:02=192.168.1.22 \
  00:0C:AB:10:00:03=192.168.1.23 00:0C:AB:10:00:04=192.168.1.24 02:00:00:10:00:05=192.168.1.25 \
  is:00:0C:AB:20:00:12=192.168.1.30,12,8 is:00:0C:AB:20:00:14=10.1.2.40,14,10 \
  > /tmp/ipstation.log 2>&1 &
sleep 0.5
echo vipst0
