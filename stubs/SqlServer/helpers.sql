-- Part of the stand-in for Microsoft SQL Server: the T-SQL functions and operators that rewritten statements use,
-- installed into the target PostgreSQL database at every start (idempotent).
CREATE EXTENSION IF NOT EXISTS citext;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp';

CREATE OR REPLACE FUNCTION isnull(a anycompatible, b anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(a, b)';

-- ISNULL(bitColumn, 0): a bit is a number in T-SQL.
CREATE OR REPLACE FUNCTION isnull(a boolean, b integer) RETURNS integer
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(a::integer, b)';

CREATE OR REPLACE FUNCTION len(s text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim(s))';

-- The canonical name of a T-SQL datepart word (the rewriter passes the word as a string).
CREATE OR REPLACE FUNCTION tds_datepart_unit(part text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE lower(part)
        WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
        WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month' WHEN 'dy' THEN 'dayofyear' WHEN 'y' THEN 'dayofyear'
        WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
        WHEN 'dw' THEN 'weekday' WHEN 'w' THEN 'weekday' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute'
        WHEN 'n' THEN 'minute' WHEN 'ss' THEN 'second' WHEN 's' THEN 'second' WHEN 'ms' THEN 'millisecond'
        ELSE lower(part) END
$$;

-- DATEPART: weeks start on Sunday and week 1 holds January 1st; weekday 1 is Sunday.
CREATE OR REPLACE FUNCTION datepart(part text, d timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE tds_datepart_unit(part)
        WHEN 'dayofyear' THEN extract(doy FROM d)::integer
        WHEN 'weekday' THEN extract(dow FROM d)::integer + 1
        WHEN 'week' THEN ((extract(doy FROM d)::integer - 1 + extract(dow FROM date_trunc('year', d))::integer) / 7) + 1
        WHEN 'second' THEN floor(extract(second FROM d))::integer
        WHEN 'millisecond' THEN floor(extract(milliseconds FROM d))::integer % 1000
        ELSE date_part(tds_datepart_unit(part), d)::integer END
$$;

-- DATEDIFF counts the boundaries crossed between a and b; week boundaries are Sundays (1899-12-31 was one).
CREATE OR REPLACE FUNCTION datediff(part text, a timestamp, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE tds_datepart_unit(part)
        WHEN 'year' THEN extract(year FROM b)::integer - extract(year FROM a)::integer
        WHEN 'quarter' THEN (extract(year FROM b)::integer * 4 + extract(quarter FROM b)::integer)
                          - (extract(year FROM a)::integer * 4 + extract(quarter FROM a)::integer)
        WHEN 'month' THEN (extract(year FROM b)::integer * 12 + extract(month FROM b)::integer)
                        - (extract(year FROM a)::integer * 12 + extract(month FROM a)::integer)
        WHEN 'week' THEN (floor((b::date - DATE '1899-12-31') / 7.0) - floor((a::date - DATE '1899-12-31') / 7.0))::integer
        WHEN 'hour' THEN (floor(extract(epoch FROM b) / 3600) - floor(extract(epoch FROM a) / 3600))::integer
        WHEN 'minute' THEN (floor(extract(epoch FROM b) / 60) - floor(extract(epoch FROM a) / 60))::integer
        WHEN 'second' THEN (floor(extract(epoch FROM b)) - floor(extract(epoch FROM a)))::integer
        WHEN 'millisecond' THEN (floor(extract(epoch FROM b) * 1000) - floor(extract(epoch FROM a) * 1000))::integer
        ELSE b::date - a::date END
$$;

CREATE OR REPLACE FUNCTION dateadd(part text, n numeric, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
    SELECT d + CASE tds_datepart_unit(part)
        WHEN 'year' THEN make_interval(years => trunc(n)::integer)
        WHEN 'quarter' THEN make_interval(months => 3 * trunc(n)::integer)
        WHEN 'month' THEN make_interval(months => trunc(n)::integer)
        WHEN 'week' THEN make_interval(weeks => trunc(n)::integer)
        WHEN 'hour' THEN make_interval(hours => trunc(n)::integer)
        WHEN 'minute' THEN make_interval(mins => trunc(n)::integer)
        WHEN 'second' THEN make_interval(secs => trunc(n))
        WHEN 'millisecond' THEN make_interval(secs => trunc(n) / 1000)
        ELSE make_interval(days => trunc(n)::integer) END
$$;

-- '+' between strings concatenates; between a string and an integer it adds (T-SQL converts the string).
CREATE OR REPLACE FUNCTION tds_concat(a text, b text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT a || b';
CREATE OR REPLACE FUNCTION tds_add(a text, b bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT a::bigint + b';
CREATE OR REPLACE FUNCTION tds_add(a bigint, b text) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT a + b::bigint';

DO $$
BEGIN
    IF to_regoperator('+(text,text)') IS NULL THEN
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tds_concat);
    END IF;
    IF to_regoperator('+(text,bigint)') IS NULL THEN
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = bigint, FUNCTION = tds_add);
    END IF;
    IF to_regoperator('+(bigint,text)') IS NULL THEN
        CREATE OPERATOR + (LEFTARG = bigint, RIGHTARG = text, FUNCTION = tds_add);
    END IF;
END
$$;
