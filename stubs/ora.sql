-- Schema of the stand-in Oracle database, a SQLite file: the tankers' fuel readings.
-- DATETIME is text as yyyy-MM-dd HH:mm:ss, so that it sorts and compares as a time.
CREATE TABLE FUEL_DATA
(
    VEHID INTEGER NOT NULL,
    DATETIME TEXT NOT NULL,
    LATITUDE REAL,
    LONGITUDE REAL,
    SPEED REAL,
    FUEL_LEVEL REAL,
    FUEL_VOLUME REAL,
    FUEL_TEMPERATURE REAL,
    FUEL_DENSITY REAL,
    FUEL_MASS REAL,
    ODOMETER REAL
);
