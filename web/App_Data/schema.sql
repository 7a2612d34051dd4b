-- Schema of the service's own database (SQLite). Guids are stored as lower-case text (BinaryGUID=False).
CREATE TABLE IF NOT EXISTS Transactions (
    TransactionId uniqueidentifier NOT NULL PRIMARY KEY,
    EvsatiaNativeId nvarchar(100),
    ClientId uniqueidentifier NOT NULL,
    Account nvarchar(20),
    Rafaga nvarchar(100),
    RafagaSaneamiento nvarchar(100),
    Nombre nvarchar(200),
    Agua decimal(18,2),
    Saneamiento decimal(18,2),
    Amount decimal(18,2),
    PeriodoAnio int,
    PeriodoMes int,
    FechaVencimineto datetime,
    Status int NOT NULL,
    ClientDate datetime,
    ServerDate datetime,
    FolioMedioPago nvarchar(100),
    CargoAutorizacion nvarchar(100),
    CargoStatus nvarchar(100),
    CargoMensaje nvarchar(200),
    CargoFecha nvarchar(20),
    CargoHora nvarchar(20),
    TransactionOrigin nvarchar(100),
    UserRef nvarchar(100),
    FileProcessId uniqueidentifier,
    CreatedBy uniqueidentifier NOT NULL,
    CreatedDate datetime NOT NULL,
    ModifiedBy uniqueidentifier,
    ModifiedDate datetime
);

-- Client applications; Password holds SecurityHelper.Hash of the app's password.
CREATE TABLE IF NOT EXISTS Apps (
    AppKey uniqueidentifier NOT NULL PRIMARY KEY,
    User nvarchar(100) NOT NULL,
    Password nvarchar(100) NOT NULL,
    Active bit NOT NULL,
    Status int NOT NULL
);

-- Configuration flags: a check is off only when its value is "0".
CREATE TABLE IF NOT EXISTS ConfigDictionaries (
    Key nvarchar(100) NOT NULL PRIMARY KEY,
    Value nvarchar(200)
);

INSERT OR IGNORE INTO ConfigDictionaries (Key, Value) VALUES
    ('ValidarCortados', '1'),
    ('ValidFecha', '1'),
    ('ValidGestiones', '1'),
    ('ValidImpagadaMayorDos', '1'),
    ('ValidImpagadas', '1'),
    ('ValidRafaga', '1');
