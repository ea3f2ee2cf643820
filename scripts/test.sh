#!/usr/bin/env bash
# Builds and runs the tests against MariaDB: installs Debian's mariadb-server where it is missing,
# starts it where it is not running, creates the test user of tests/appsettings.json, then runs
# dotnet test.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mysqld_safe >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mysqladmin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe >/dev/null 2>&1 &)
  for _ in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mariadb -uroot -e "CREATE USER IF NOT EXISTS 'webapi_test'@'localhost' IDENTIFIED BY 'webapi_test';
  GRANT ALL ON *.* TO 'webapi_test'@'localhost';"
dotnet test tests/WebApi.DataAccess.Tests.csproj
