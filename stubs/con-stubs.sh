#!/bin/bash
# Starts the stand-ins (the Kerberos realm of kerberos.sh and the SQL Server stand-in on port 14330,
# which instancias.json names, keeping its rows in $LANVANIA_DATOS), puts the sqlcmd stand-in on
# PATH, runs the command given, then stops the stand-ins by their process ids and exits with the
# command's code.
# Usage: stubs/con-stubs.sh <command> [args...]
stubs=$(cd "$(dirname "$0")" && pwd)
source "$stubs/kerberos.sh" /tmp/lanvania-kerberos 18888 14330
mono "$stubs/SqlServer/bin/Debug/net48/SqlServer.exe" 14330 "${LANVANIA_DATOS:-/tmp/lanvania-install.tsv}" instalador:Instala2021 & SQL_PID=$!
trap 'kill $SQL_PID $KDC_PID 2>/dev/null' EXIT
export PATH=$stubs/sqlcmd:$PATH MONO_IOMAP=all
sleep 2
"$@"
