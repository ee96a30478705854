#!/bin/bash
# Starts PostgreSQL 15, loads db/Schema.sql and starts the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1:1433.
set -e
cd "$(dirname "$0")/.."
[ -x /usr/lib/postgresql/15/bin/postgres ] || { apt-get update && apt-get install -y postgresql-15; }
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
runuser -u postgres -- psql -q <<'SQL'
SELECT 'CREATE ROLE hospital LOGIN PASSWORD ''hospital''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'hospital')\gexec
SELECT 'CREATE DATABASE hospital OWNER hospital' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'hospital')\gexec
SQL
PGPASSWORD=hospital psql -q -h 127.0.0.1 -U hospital -d hospital -v ON_ERROR_STOP=1 -f db/Schema.sql
pkill -f SqlServer/bin/out || true
dotnet build stubs/SqlServer -o stubs/SqlServer/bin/out
setsid dotnet stubs/SqlServer/bin/out/SqlServer.dll >stubs/SqlServer.log 2>&1 </dev/null &
for i in $(seq 60); do (echo >/dev/tcp/127.0.0.1/${TDS_PORT:-1433}) 2>/dev/null && exit 0; sleep 1; done
cat stubs/SqlServer.log; exit 1
