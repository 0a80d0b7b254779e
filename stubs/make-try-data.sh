#!/bin/sh
# Makes the data for trying the installer here (README, "Try it here"), under DIR (default ~/try).
# Running it again starts over: it first removes what it made and what the jobs write under DIR (DIR/DUE
# with the demo's folder, the demo downloads in "DIR/DUE Demo", DIR/DUE_Upgrades, DIR/DUE_Backups, the
# installer copied to DIR/ZennoFen.exe, DIR/setups.log, DIR/shutdown.log, DIR/ws with the reports and
# notifications, the databases but the system ones, the backups and the backup list of DIR/sql), the full
# setup's two shortcuts on ~/Desktop and the jobs' downloads in /usr/share/selvaRio. It does not reset the
# registry (README, step 4).
# Needs `dotnet build` done (the stand-ins stubs/Product, stubs/Setup) and the "zip" command. It makes:
#   DIR/DUE/due.exe        the installed product stand-in, file version $OLD, and DIR/DUE/shop/, the
#                          folder of the company "shop" (registry subkey Options\shop);
#   DIR/packages/update-$NEW.zip   an update package: $NEW/update/setup.update (the setup stand-in)
#                          + setup.payload/due.exe (version $NEW) + scripts/15000200_Sample_CMP_POS_.sql;
#   DIR/packages/{prerequisites,sqlserver,fullsetup}.zip   setup packages: a setup stand-in named
#                          *.prerequisites, *.sqlserver or *.full (as the install steps expect) with its
#                          payload folder;
#   DIR/ws                 the data folder of the web-services stand-in (stubs/WebServices): the same
#                          setup packages under packages/<kind>/<product id>/ (-1 is the unlicensed
#                          product's id, 1 the full setup's choice), the update under
#                          packages/upgrades/$NEW.zip and a demo, demos/-1/demo-shop.zip (DD_DEMO.bak);
#   DIR/sql                the data folder of the SQL Server stand-in (stubs/SqlServer) with the company
#                          database DD_SHOP and its product table tabEsitiScriptsAggiornamentiDatabase
#                          (the stand-in's file format, see the top of stubs/SqlServer/Engine.cs);
#   ~/.local/share/Due/ZennoFen.exe_Url_<sha1 of the exe's file URL>/user.config   the program's user
#                          settings pointing it at the web-services stand-in on 127.0.0.1:$WS_PORT (Mono
#                          reads user-scoped settings from this file, not from ZennoFen.exe.config);
#   ~/Desktop              made if missing: the full setup job puts its shortcut there (Mono's Desktop
#                          folder; on Windows it always exists).
set -e
stubs="$(cd "$(dirname "$0")" && pwd)"
dir="${1:-$HOME/try}"
OLD=15.0.1.0 NEW=15.0.2.0 WS_PORT="${WS_PORT:-8080}"
setup="$stubs/Setup/bin/Debug/net48/setup.exe"
exe="$(dirname "$stubs")/src/ZennoFen/bin/Debug/net48/ZennoFen.exe"
[ -f "$setup" ] && [ -f "$exe" ] || { echo "run dotnet build first" >&2; exit 1; }
mkdir -p "$dir" && dir="$(cd "$dir" && pwd)"
tmp="$dir/.work" && rm -rf "$tmp" && mkdir -p "$tmp"

for v in $OLD $NEW; do
    dotnet build "$stubs/Product/Product.csproj" -nologo -v q -p:ProductFileVersion=$v -o "$tmp/product-$v" >/dev/null
done

# start over: what an earlier run made and what the jobs wrote, then a fresh install folder
rm -rf "$dir/DUE" "$dir/DUE Demo" "$dir/DUE_Upgrades" "$dir/DUE_Backups" "$dir/ZennoFen.exe" "$dir/setups.log" "$dir/shutdown.log" \
       "$dir/packages" "$dir/ws" "$dir/sql/backup" "$dir/sql/backupset.tsv" \
       "$HOME/Desktop/Application Installer.lnk" "$HOME/Desktop/Application Installer - Gestione Demo.lnk"
for d in "$dir/sql/databases"/*; do case "${d##*/}" in master|tempdb|model|msdb|"*") ;; *) rm -rf "$d" ;; esac; done
rm -rf /usr/share/selvaRio/* || echo "left in /usr/share/selvaRio: what this user may not remove" >&2
mkdir -p "$dir/DUE/shop" "$dir/sql/backup"
cp "$tmp/product-$OLD/due.exe" "$dir/DUE/due.exe"

# update package
u="$tmp/update/$NEW/update"
mkdir -p "$u/setup.payload" "$u/scripts"
cp "$setup" "$u/setup.update"
cp "$tmp/product-$NEW/due.exe" "$u/setup.payload/due.exe"
printf 'SELECT 1\r\nGO\r\n' > "$u/scripts/15000200_Sample_CMP_POS_.sql"
mkdir -p "$dir/packages" "$dir/ws/packages/upgrades" "$dir/ws/demos/-1"
(cd "$tmp/update" && zip -qr "$dir/packages/update-$NEW.zip" $NEW)
cp "$dir/packages/update-$NEW.zip" "$dir/ws/packages/upgrades/$NEW.zip"

# setup packages: KIND NAME ID EXTENSION
pack() {
    p="$tmp/$1" && mkdir -p "$p/$2.payload" "$dir/ws/packages/$1/$3"
    cp "$setup" "$p/$2.$4"
    echo "payload of the $1 stand-in" > "$p/$2.payload/$1-installed.txt"
    [ "$1" = fullsetup ] && cp "$tmp/product-$NEW/due.exe" "$p/$2.payload/due.exe"
    (cd "$p" && zip -qr "$dir/packages/$1.zip" .)
    cp "$dir/packages/$1.zip" "$dir/ws/packages/$1/$3/$1.zip"
}
pack prerequisites vcredist -1 prerequisites
pack sqlserver sqlsetup -1 sqlserver
pack fullsetup due 1 full

# SQL Server stand-in data: the company database DD_SHOP, and the demo's backup DD_DEMO.bak
files() { printf '%s\t%s\tD\t512\t-1\n%s_log\t%s\tL\t128\t268435456\n' "$1" "$dir/sql/$1.mdf" "$1" "$dir/sql/$1_log.ldf"; }
esiti='NomeFileScript:s\tPercorsoFileScript:s\tDataInizioEsecuzione:d\tDataFineEsecuzione:d\tInErrore:b\tDescrizioneErrore:s\n'
mkdir -p "$dir/sql/databases/DD_SHOP"
files DD_SHOP > "$dir/sql/databases/DD_SHOP/files.tsv"
printf "$esiti" > "$dir/sql/databases/DD_SHOP/dbo.tabEsitiScriptsAggiornamentiDatabase.tsv"
{ printf 'STANDIN-BAK\tDD_DEMO\n\001dbo.tabEsitiScriptsAggiornamentiDatabase.tsv\n'; printf "$esiti"
  printf '\001files.tsv\n'; files DD_DEMO; } > "$tmp/DD_DEMO.bak"
(cd "$tmp" && zip -q "$dir/ws/demos/-1/demo-shop.zip" DD_DEMO.bak)

# the program's user settings (Mono's user.config for ZennoFen.exe)
cfg="$HOME/.local/share/Due/ZennoFen.exe_Url_$(printf 'file://%s' "$exe" | sha1sum | cut -c1-40)"
mkdir -p "$cfg"
set -- Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerUrl http://127.0.0.1 \
       Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerPort $WS_PORT \
       Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerUrl http://127.0.0.1 \
       Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerPort $WS_PORT \
       Due_Errors_Due_ErrorsManager_ErrorsServiceUrl http://127.0.0.1:$WS_PORT/Errors/ErrorsService.asmx
{ echo '<?xml version="1.0" encoding="utf-8"?>'
  echo '<configuration><userSettings><ZennoFen.Properties.Settings>'
  while [ $# -gt 0 ]; do echo "  <setting name=\"$1\" serializeAs=\"String\"><value>$2</value></setting>"; shift 2; done
  echo '</ZennoFen.Properties.Settings></userSettings></configuration>'; } > "$cfg/user.config"
mkdir -p "$HOME/Desktop"
rm -rf "$tmp"
echo "made $dir/DUE, $dir/packages, $dir/ws, $dir/sql and $cfg/user.config; the registry is as it was"
