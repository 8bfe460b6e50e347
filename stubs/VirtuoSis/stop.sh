#!/bin/bash
# Ends the sshd of the stand-in VirtuoSis box started by start.sh (the box state stays).
DIR=${VIRTUOSIS_DIR:-/tmp/virtuosis-box}
[ -f "$DIR/sshd.pid" ] && kill "$(cat "$DIR/sshd.pid")" && rm -f "$DIR/sshd.pid"
