#!/bin/bash
# STAND-IN FOR A WINDOWS DOMAIN: a throwaway Kerberos realm (Debian's krb5-kdc) so that a Windows
# sign-in (Integrated Security) gets a ticket for MSSQLSvc/localhost:<sql port>.
# Usage: source stubs/kerberos.sh <folder> <kdc port> <sql port>
# Exports KRB5_CONFIG, KRB5_KDC_PROFILE and KRB5CCNAME (all inside <folder>) and KDC_PID.
dir=$1; kdcport=$2; sqlport=$3; realm=LANVANIA.TEST
rm -rf "$dir" && mkdir -p "$dir"
export KRB5_CONFIG=$dir/krb5.conf KRB5_KDC_PROFILE=$dir/kdc.conf KRB5CCNAME=FILE:$dir/ccache
cat > "$KRB5_CONFIG" <<CONF
[libdefaults]
    default_realm = $realm
    rdns = false
    dns_lookup_kdc = false
    dns_lookup_realm = false
[realms]
    $realm = {
        kdc = 127.0.0.1:$kdcport
    }
[domain_realm]
    localhost = $realm
CONF
cat > "$KRB5_KDC_PROFILE" <<CONF
[kdcdefaults]
    kdc_ports = $kdcport
    kdc_tcp_ports = $kdcport
[realms]
    $realm = {
        database_name = $dir/principal
        key_stash_file = $dir/stash
        acl_file = $dir/kadm5.acl
    }
[logging]
    kdc = FILE:$dir/kdc.log
CONF
kdb5_util create -s -r $realm -P clave-maestra > /dev/null
kadmin.local -r $realm -q "addprinc -pw Instala2021 ${USER:-root}" > /dev/null 2>&1
kadmin.local -r $realm -q "addprinc -randkey MSSQLSvc/localhost:$sqlport" > /dev/null 2>&1
krb5kdc -n -r $realm 2>/dev/null & KDC_PID=$!
export KDC_PID
sleep 1
echo Instala2021 | kinit "${USER:-root}" > /dev/null
