#!/bin/bash
# Stand-in for a VirtuoSis intercom server (Debian with the lanbevel-sis service) reached over SSH.
# Run as root. Starts a separate OpenSSH server on 127.0.0.1:$VIRTUOSIS_PORT with its own config and
# host key in $VIRTUOSIS_DIR (the machine's own ssh service is neither started nor touched), for a
# non-root user made for the run (password login). That user's PATH starts with the box commands
# (commands/: cis-ctl, dpkg, systemctl, sudo, copied to $VIRTUOSIS_DIR/bin), which keep the box
# state (service state, installed package versions, data dir) in ~/vs. Prints the sshd PID;
# stop.sh ends it.
set -e
PORT=${VIRTUOSIS_PORT:-2022}
DIR=${VIRTUOSIS_DIR:-/tmp/virtuosis-box}
BOXUSER=${VIRTUOSIS_USER:-vsbox}
PASS=${VIRTUOSIS_PASSWORD:-vsbox-pw}
HERE=$(cd "$(dirname "$0")" && pwd)

need=
[ -x /usr/sbin/sshd ] || need="$need openssh-server"
for t in zip unzip; do command -v $t >/dev/null || need="$need $t"; done
command -v ip >/dev/null || need="$need iproute2"
if [ -n "$need" ]; then
  # policy-rc.d 101 keeps openssh-server from starting the machine's own ssh service.
  if [ ! -e /usr/sbin/policy-rc.d ]; then
    printf '#!/bin/sh\nexit 101\n' > /usr/sbin/policy-rc.d; chmod +x /usr/sbin/policy-rc.d
    trap 'rm -f /usr/sbin/policy-rc.d' EXIT
  fi
  export DEBIAN_FRONTEND=noninteractive
  apt-get install -y $need >/dev/null || { apt-get update >/dev/null; apt-get install -y $need >/dev/null; }
fi

[ -f "$DIR/sshd.pid" ] && kill "$(cat "$DIR/sshd.pid")" 2>/dev/null && sleep 0.5
mkdir -p "$DIR/bin" "$DIR/home" /run/sshd
chmod 755 "$DIR"
cp "$HERE"/commands/* "$DIR/bin/"
chmod 755 "$DIR"/bin/*
id -u "$BOXUSER" >/dev/null 2>&1 || useradd -M -s /bin/bash "$BOXUSER"
usermod -d "$DIR/home" "$BOXUSER"
echo "$BOXUSER:$PASS" | chpasswd

# The box state, made once: lanbevel-sis 7.4.0 installed and running, two instances.
VS="$DIR/home/vs"
if [ ! -d "$VS" ]; then
  mkdir -p "$VS/data" "$VS/packages"
  echo 7.4.0 > "$VS/packages/lanbevel-sis"
  echo active > "$VS/service"
  echo '{"instances":{"1":{"slots":[{"tag":null}]},"2":{"slots":[]}}}' > "$VS/data/master.settings"
  for i in 1 2; do echo "flash data of instance $i, made $(date -u +%FT%TZ)" > "$VS/data/$i.flash"; done
  echo "licence file of the stand-in box (holds no licence)" > "$VS/data/master.license"
  echo "integrity of master.license" > "$VS/data/master.license.cisshf"
  printf '00:11:22:33:44:01\n00:11:22:33:44:02\n' > "$VS/data/pending-macs"
fi
# Login shells read /etc/profile, which sets PATH anew.
echo "PATH=\"$DIR/bin:\$PATH\"" > "$DIR/home/.profile"
chown -R "$BOXUSER:" "$DIR/home"

[ -f "$DIR/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$DIR/ssh_host_ed25519_key"
cat > "$DIR/sshd_config" <<CONF
Port $PORT
ListenAddress 127.0.0.1
HostKey $DIR/ssh_host_ed25519_key
PidFile $DIR/sshd.pid
AllowUsers $BOXUSER
PermitRootLogin no
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
PrintMotd no
SetEnv PATH=$DIR/bin:/usr/local/bin:/usr/bin:/bin
Subsystem sftp internal-sftp
CONF
/usr/sbin/sshd -f "$DIR/sshd_config" -E "$DIR/sshd.log"
for i in $(seq 50); do [ -s "$DIR/sshd.pid" ] && break; sleep 0.1; done
cat "$DIR/sshd.pid"
