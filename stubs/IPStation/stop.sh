#!/bin/bash
# Stops the stand-in stations of start.sh (the processes in the namespace "ipstation") and removes
# its namespace and veth pair, so that the next start begins with the stations' defaults (no tunnel).
pids=$(ip netns pids ipstation 2>/dev/null)
[ -n "$pids" ] && kill $pids 2>/dev/null
ip netns del ipstation 2>/dev/null
ip link del vipst0 2>/dev/null
true
