#!/bin/bash
# Stand-in host for SQL Server: the programs script a local MariaDB server instead.
# Installs MariaDB from Debian's packages when it is missing, starts it on localhost when it is
# not running, and creates the login sa with password test. Running it again does no harm.
set -e
if ! command -v mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &
    for i in $(seq 1 60); do
        mariadb-admin ping --silent >/dev/null 2>&1 && break
        sleep 1
    done
fi
mariadb -u root <<'SQL'
CREATE USER IF NOT EXISTS 'sa'@'localhost' IDENTIFIED BY 'test';
GRANT SELECT, INSERT, UPDATE, DELETE, CREATE, DROP, ALTER, INDEX, CREATE VIEW, SHOW VIEW,
    CREATE ROUTINE, ALTER ROUTINE, EXECUTE ON *.* TO 'sa'@'localhost';
SQL
