#!/usr/bin/env bash
# Installs what the program and its tests need on Debian and starts the servers they use.
set -e
cd "$(dirname "$0")/.."
packages="libmono-sqlite4.0-cil libsqlite3-dev dovecot-imapd fonts-dejavu-core"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages >/dev/null
fi
bash stubs/imap/start.sh
# The web stand-in that the last start began is ended by its pid.
[ -f /tmp/mbx-server.pid ] && kill "$(cat /tmp/mbx-server.pid)" 2>/dev/null && sleep 1 || true
nohup python3 stubs/server.py 8085 </dev/null >/tmp/mbx-server.log 2>&1 &
echo $! > /tmp/mbx-server.pid
sleep 1
