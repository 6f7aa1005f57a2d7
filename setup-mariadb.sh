#!/usr/bin/env bash
# Installs and starts MariaDB (standing for MySQL) and makes the service's user `bi`, which owns
# the databases whose names begin with `bi`: the service's own `bi`, and the tests' `bi_test` and
# `bi_source`.
set -euo pipefail
if ! command -v mariadbd >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
for i in $(seq 30); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS bi CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'bi'@'localhost' IDENTIFIED BY 'bi';
CREATE USER IF NOT EXISTS 'bi'@'127.0.0.1' IDENTIFIED BY 'bi';
GRANT ALL PRIVILEGES ON `bi%`.* TO 'bi'@'localhost';
GRANT ALL PRIVILEGES ON `bi%`.* TO 'bi'@'127.0.0.1';
SQL
