#!/usr/bin/env bash
# Stand-in IMAP servers: configures and starts Dovecot on 127.0.0.1:10143 with the test accounts
# and their seed messages (the mail is reset to the seed on every start). Runs as root.
set -e
dir=/tmp/mbx-imap
[ -f $dir/dovecot.conf ] && dovecot -c $dir/dovecot.conf stop 2>/dev/null && sleep 1 || true
rm -rf $dir
mkdir -p $dir/run $dir/mail
cat > $dir/users <<USERS
user1@example.com:{PLAIN}pass1
user2@example.com:{PLAIN}pass2
bulk@example.com:{PLAIN}pass3
dest@example.com:{PLAIN}pass4
long@example.com:{PLAIN}pass5
USERS
cat > $dir/dovecot.conf <<CONF
protocols = imap
listen = 127.0.0.1
base_dir = $dir/run
log_path = $dir/dovecot.log
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
first_valid_uid = 8
mail_location = maildir:$dir/mail/%u
namespace inbox {
  inbox = yes
  separator = /
}
passdb {
  driver = passwd-file
  args = $dir/users
}
userdb {
  driver = static
  args = uid=mail gid=mail home=$dir/mail/%u
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = 10143
  }
}
CONF

n=0
# seed USER FOLDER: writes the message on standard input into the folder's maildir
seed() {
    local box=$dir/mail/$1
    [ "$2" != INBOX ] && box=$box/.${2//\//.}
    mkdir -p $box/cur $box/new $box/tmp
    n=$((n + 1))
    cat > "$box/cur/1700000000.M${n}P1.seed:2,S"
}

seed user1@example.com INBOX <<MSG
From: Alice <alice@example.org>
To: user1@example.com
Subject: Welcome aboard
Date: Mon, 02 Jan 2023 09:00:00 +0000
Message-ID: <welcome@example.org>
Content-Type: text/plain; charset=utf-8

Hello and welcome to the team.
MSG
seed user1@example.com INBOX <<MSG
From: Bob <bob@example.org>
To: user1@example.com
Subject: Quarterly report
Date: Tue, 14 Mar 2023 10:30:00 +0000
Message-ID: <report@example.org>
Content-Type: text/html; charset=utf-8

<html><body><h1>Quarterly report</h1><p>Sales grew by <b>12%</b>.</p></body></html>
MSG
seed user1@example.com INBOX <<MSG
From: Carol <carol@example.net>
To: user1@example.com
Subject: Notes attached
Date: Fri, 21 Jul 2023 16:45:00 +0000
Message-ID: <notes@example.net>
MIME-Version: 1.0
Content-Type: multipart/mixed; boundary="b1"

--b1
Content-Type: text/plain; charset=utf-8

The notes from Friday are attached.
--b1
Content-Type: text/plain; name="notes.txt"
Content-Disposition: attachment; filename="notes.txt"
Content-Transfer-Encoding: base64

$(printf 'Item one\nItem two\n' | base64)
--b1--
MSG
seed user1@example.com Work <<MSG
From: Dave <dave@example.org>
To: user1@example.com
Subject: Meeting notes
Date: Wed, 06 Sep 2023 08:15:00 +0000
Message-ID: <meeting@example.org>
Content-Type: text/plain; charset=utf-8

We meet on Thursday at ten.
MSG
seed user1@example.com Work/Projects <<MSG
From: Erin <erin@example.com>
To: user1@example.com
Subject: Project plan
Date: Thu, 12 Oct 2023 13:00:00 +0000
Message-ID: <plan@example.com>
MIME-Version: 1.0
Content-Type: multipart/mixed; boundary="b2"

--b2
Content-Type: text/html; charset=utf-8

<p>The plan is in the <i>attachment</i>.</p>
--b2
Content-Type: text/csv; name="plan.csv"
Content-Disposition: attachment; filename="plan.csv"
Content-Transfer-Encoding: base64

$(printf 'step,owner\ndesign,erin\n' | base64)
--b2--
MSG
seed user2@example.com INBOX <<MSG
From: Shop <orders@shop.example>
To: user2@example.com
Subject: Invoice 42
Date: Sat, 04 Nov 2023 11:00:00 +0000
Message-ID: <invoice42@shop.example>
Content-Type: text/plain; charset=utf-8

Your invoice 42 comes to 19.90 EUR.
MSG
seed user2@example.com INBOX <<MSG
From: News <news@example.org>
To: user2@example.com
Subject: Newsletter
Date: Sun, 05 Nov 2023 07:00:00 +0000
Message-ID: <news@example.org>
Content-Type: text/html; charset=utf-8

<html><body><p>This week's <a href="https://example.org">news</a>.</p></body></html>
MSG
seed user2@example.com Archive <<MSG
From: Frank <frank@example.net>
To: user2@example.com
Subject: Old thread
Date: Mon, 10 Apr 2023 12:00:00 +0000
Message-ID: <old@example.net>
Content-Type: text/plain; charset=utf-8

From the archive.
MSG
for i in $(seq 1 30); do
seed bulk@example.com INBOX <<MSG
From: Bulk <bulk@example.org>
To: bulk@example.com
Subject: Bulk message $i
Date: Wed, 01 Feb 2023 10:$(printf %02d $i):00 +0000
Message-ID: <bulk$i@example.org>
Content-Type: text/plain; charset=utf-8

Bulk body $i.
MSG
done
seed long@example.com INBOX <<MSG
From: Grace <grace@example.org>
To: long@example.com
Subject: Tracking link
Date: Tue, 05 Dec 2023 15:00:00 +0000
Message-ID: <link@example.org>
Content-Type: text/plain; charset=utf-8

Follow your parcel at https://track.example.org/$(printf 'a%.0s' $(seq 1 200)) until Friday.
MSG
mkdir -p $dir/mail/dest@example.com/cur $dir/mail/dest@example.com/new $dir/mail/dest@example.com/tmp
chown -R mail:mail $dir/mail
# The daemon keeps no standard stream of the caller, so that a pipe reading this script ends with it.
dovecot -c $dir/dovecot.conf </dev/null >$dir/start.log 2>&1 || { cat $dir/start.log; exit 1; }
