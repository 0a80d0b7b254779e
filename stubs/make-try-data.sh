#!/bin/sh
# Makes the data for trying the installer here (see TRY_IT_HERE.md), all under DIR (default
# ~/try): needs the stand-ins built (dotnet build stubs/Product/Product.csproj and
# stubs/Setup/Setup.csproj) and the "zip" command.
#   DIR/DUE/due.exe             the installed product stand-in, file version 14.0.1.0,
#   DIR/DUE/shop/               the folder of the company "shop" (registry subkey Options\shop);
#   DIR/packages/update-14.0.2.0.zip   an update package: 14.0.2.0/update/setup.update (the setup
#                               stand-in) + setup.payload/due.exe (version 14.0.2.0) + scripts/*.sql;
#   DIR/ws/packages/{prerequisites,sqlserver,fullsetup}/<id>/*.zip   the setups that the
#                               web-services stand-in (stubs/WebServices, data folder DIR/ws)
#                               serves: a setup stand-in named *.prerequisites, *.sqlserver or
#                               *.full (as the install steps expect) with its payload folder;
#                               <id> -1 is the unlicensed product's id, 1 the full setup's choice;
#   DIR/ws/packages/upgrades/14.0.2.0.zip   the same update package, for the download service.
set -e
stubs="$(cd "$(dirname "$0")" && pwd)"
dir="${1:-$HOME/try}"
setup="$stubs/Setup/bin/Debug/net48/setup.exe"
product="$stubs/Product/bin/Debug/net48/due.exe"
[ -f "$setup" ] && [ -f "$product" ] || { echo "build stubs/Setup and stubs/Product first" >&2; exit 1; }
mkdir -p "$dir" && dir="$(cd "$dir" && pwd)"
tmp="$dir/.work" && rm -rf "$tmp" && mkdir -p "$tmp"

# the newer product build that the update and the setups carry
dotnet build "$stubs/Product/Product.csproj" -nologo -v q -p:ProductFileVersion=14.0.2.0 \
    -o "$tmp/product-14.0.2.0" >/dev/null

mkdir -p "$dir/DUE/shop"
cp "$product" "$dir/DUE/due.exe"

# update package
u="$tmp/update/14.0.2.0/update"
mkdir -p "$u/setup.payload" "$u/scripts"
cp "$setup" "$u/setup.update"
cp "$tmp/product-14.0.2.0/due.exe" "$u/setup.payload/due.exe"
printf 'SELECT 1\r\nGO\r\n' > "$u/scripts/14000200_Sample_CMP_POS_.sql"
mkdir -p "$dir/packages" "$dir/ws/packages/upgrades"
rm -f "$dir/packages/update-14.0.2.0.zip"
(cd "$tmp/update" && zip -qr "$dir/packages/update-14.0.2.0.zip" 14.0.2.0)
cp "$dir/packages/update-14.0.2.0.zip" "$dir/ws/packages/upgrades/14.0.2.0.zip"

# setup packages: KIND NAME ID
pack() {
    p="$tmp/$1" && mkdir -p "$p/$2.payload" "$dir/ws/packages/$1/$3"
    cp "$setup" "$p/$2.$4"
    echo "payload of the $1 stand-in" > "$p/$2.payload/$1-installed.txt"
    [ "$1" = fullsetup ] && cp "$tmp/product-14.0.2.0/due.exe" "$p/$2.payload/due.exe"
    rm -f "$dir/ws/packages/$1/$3/$1.zip"
    (cd "$p" && zip -qr "$dir/ws/packages/$1/$3/$1.zip" .)
    cp "$dir/ws/packages/$1/$3/$1.zip" "$dir/packages/$1.zip"
}
pack prerequisites vcredist -1 prerequisites
pack sqlserver sqlsetup -1 sqlserver
pack fullsetup due 1 full
rm -rf "$tmp"
echo "made $dir/DUE, $dir/packages and $dir/ws"
