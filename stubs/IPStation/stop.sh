#!/bin/bash
# Stops the stand-in stations of start.sh and removes its namespace and veth pair.
[ -f /tmp/ipstation.pid ] && kill "$(cat /tmp/ipstation.pid)" 2>/dev/null
rm -f /tmp/ipstation.pid
ip netns del ipstation 2>/dev/null
ip link del vipst0 2>/dev/null
true
