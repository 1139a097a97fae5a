#!/usr/bin/env bash
# Starts MariaDB on this machine if it is not running and creates the PRM database from db/[0-9]*.sql.
# --fresh drops the database first (tests); without it an existing database is kept (start).
# Settings come from CYVIRIX_DB_NAME / CYVIRIX_DB_USER / CYVIRIX_DB_PASSWORD, with the defaults of host/App.config.
set -euo pipefail
cd "$(dirname "$0")"
DB_NAME=${CYVIRIX_DB_NAME:-cyvirix_prm}
DB_USER=${CYVIRIX_DB_USER:-cyvirix}
DB_PASSWORD=${CYVIRIX_DB_PASSWORD:-cyvirix}
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
if ! $SUDO mysqladmin ping --silent >/dev/null 2>&1; then
  $SUDO mkdir -p /run/mysqld && $SUDO chown mysql:mysql /run/mysqld
  $SUDO sh -c 'mysqld_safe >/dev/null 2>&1 &'
  for i in $(seq 60); do $SUDO mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
if [ "${1:-}" = "--fresh" ]; then $SUDO mysql -e "DROP DATABASE IF EXISTS \`$DB_NAME\`"; fi
if [ -z "$($SUDO mysql -N -e "SHOW DATABASES LIKE '$DB_NAME'")" ]; then
  $SUDO mysql -e "CREATE DATABASE \`$DB_NAME\` CHARACTER SET utf8mb4"
  for f in [0-9]*.sql; do $SUDO mysql "$DB_NAME" < "$f"; done
fi
$SUDO mysql <<SQL
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
GRANT ALL ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
SQL
