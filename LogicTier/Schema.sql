-- Schema of the application's SQLite database, applied when the database is new.

CREATE TABLE Account (
    AccountId INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountName TEXT NOT NULL
);

CREATE TABLE Employee (
    EmployeeId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeCode TEXT NOT NULL,
    EmployeeName TEXT,
    Position TEXT,
    ParentId INTEGER,
    UserName TEXT,
    AccountId INTEGER REFERENCES Account(AccountId),
    ShopId INTEGER,
    IdNumber TEXT,
    Sex INTEGER,
    Birthday DATETIME,
    Phone TEXT,
    Email TEXT,
    Address TEXT,
    Pic BLOB,
    Deleted INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE User (
    UserName TEXT PRIMARY KEY COLLATE NOCASE,
    Password BLOB NOT NULL,
    EmployeeId INTEGER REFERENCES Employee(EmployeeId)
);

CREATE TABLE Menu (
    MenuId INTEGER PRIMARY KEY,
    ParentId INTEGER REFERENCES Menu(MenuId),
    MenuName TEXT NOT NULL,
    Url TEXT,
    Position TEXT,
    SortOrder INTEGER NOT NULL DEFAULT 0
);

-- The one admin account of a new site: admin / Admin@123 (SHA-256 of the password).
INSERT INTO Account (AccountId, AccountName) VALUES (1, 'TALRAVO');
INSERT INTO Employee (EmployeeId, EmployeeCode, EmployeeName, Position, UserName, AccountId)
    VALUES (1, 'AD0001', 'Administrator', 'Admin', 'admin', 1);
INSERT INTO User (UserName, Password, EmployeeId)
    VALUES ('admin', X'e86f78a8a3caf0b60d8e74e5942aa6d86dc150cd3c03338aef25b7d2d7e3acc7', 1);

INSERT INTO Menu (MenuId, ParentId, MenuName, Url, Position, SortOrder) VALUES
    (1, NULL, 'Hồ sơ', '~/Pages/PCDesktop/PCProfile.aspx', 'PCDesktop', 1),
    (2, NULL, 'Bán hàng', '~/Pages/PCDesktop/PCSaleOut.aspx', 'PCDesktop', 2),
    (3, NULL, 'Chấm công', '~/Pages/PCDesktop/PCAttendance.aspx', 'PCDesktop', 3);
