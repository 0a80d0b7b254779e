#!/bin/sh
# Prepares this machine for the installer's stand-ins (called by .ci/run as root; idempotent):
#  1. maps www.google.com to 127.0.0.1 in /etc/hosts: the internet check
#     (Dns.GetHostAddresses("www.google.com")) then succeeds on a machine without internet;
#  2. builds the user32/shell32 stand-in library (stubs/User32) and installs it in
#     /usr/local/lib as libuser32stub.so (the <dllmap> target) and as libUser32.so and
#     libshell32.so and libwininet.so (the names Mono probes for "User32.dll"/"shell32.dll"/
#     "wininet.dll" without a map);
#  3. makes /usr/share/selvaRio writable for every user (sticky, like /tmp): the download jobs keep
#     the setups there (CommonApplicationData, C:\ProgramData on Windows, which users may write).
set -e
here="$(cd "$(dirname "$0")" && pwd)"

if ! grep -Eq '^127\.0\.0\.1[[:space:]].*www\.google\.com([[:space:]]|$)' /etc/hosts; then
    echo "127.0.0.1 www.google.com" >> /etc/hosts
fi

"$here/User32/build.sh"
install -m 0755 "$here/User32/libuser32stub.so" /usr/local/lib/libuser32stub.so
ln -sf libuser32stub.so /usr/local/lib/libUser32.so
ln -sf libuser32stub.so /usr/local/lib/libshell32.so
ln -sf libuser32stub.so /usr/local/lib/libwininet.so
ldconfig
chmod +x "$here/bin/shutdown"
mkdir -p /usr/share/selvaRio && chmod 1777 /usr/share/selvaRio
echo "prepare-machine: www.google.com -> 127.0.0.1; /usr/local/lib/libuser32stub.so installed"
