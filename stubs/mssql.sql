-- Schema of the stand-in SQL Server database, a SQLite file: the readings copied from Oracle.
CREATE TABLE FuelTankersData
(
    DATETIME TEXT NOT NULL,
    VEHID INTEGER NOT NULL,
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
