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
    ShiftType TEXT,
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

-- Positions by rank: a lower Level is a higher rank (the possible parents of a position).
CREATE TABLE Position (
    Position TEXT PRIMARY KEY COLLATE NOCASE,
    PositionName TEXT,
    Level INTEGER
);

-- Regions, cities and districts offered by the combos (outlets add their own values).
CREATE TABLE Location (
    LocationId INTEGER PRIMARY KEY AUTOINCREMENT,
    Region TEXT,
    City TEXT,
    District TEXT
);

-- Dealers (the "Account" of an outlet, ObjectId).
CREATE TABLE ObjectData (
    ObjectId INTEGER PRIMARY KEY AUTOINCREMENT,
    ObjectName TEXT,
    AccountId INTEGER REFERENCES Account(AccountId)
);

-- Coordinates are DOUBLE: Mono.Data.Sqlite reads a REAL column as a float (System.Single).
CREATE TABLE Outlet (
    ShopId INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopCode TEXT NOT NULL,
    ShopName TEXT,
    AccountId INTEGER REFERENCES Account(AccountId),
    ObjectId INTEGER,
    Area TEXT,
    Region TEXT,
    City TEXT,
    District TEXT,
    Address TEXT,
    Latitude DOUBLE,
    Longitude DOUBLE,
    Pic BLOB,
    IsDelete INTEGER NOT NULL DEFAULT 0,
    StatusName TEXT,
    ShopNotice TEXT,
    FromDate DATETIME,
    ToDate DATETIME,
    UpdateDate DATETIME,
    Deleted INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE EmployeeActivity (
    ActivityId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    ActivityType TEXT NOT NULL,
    ActivityDate DATETIME,
    Description TEXT
);

CREATE TABLE EmployeeByShop (
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    ShopId INTEGER NOT NULL REFERENCES Outlet(ShopId),
    ActiveDate DATETIME NOT NULL,
    CatId INTEGER,
    CatName TEXT,
    PRIMARY KEY (EmployeeId, ShopId, ActiveDate)
);

-- Product categories ("Product"); Products.Product names one of them.
CREATE TABLE ProductMaster (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Product TEXT NOT NULL UNIQUE COLLATE NOCASE
);

CREATE TABLE Products (
    ProductId INTEGER PRIMARY KEY AUTOINCREMENT,
    Product TEXT,
    Model TEXT NOT NULL,
    Capacity TEXT,
    Range TEXT,
    Type TEXT,
    Description TEXT,
    Deleted INTEGER NOT NULL DEFAULT 0,
    IsNew INTEGER NOT NULL DEFAULT 0,
    RangeSellout TEXT,
    RangeDisplay TEXT,
    GroupRange TEXT
);

-- Bulk-copy targets of the imports (ActiveDate is the month's text 'yyyy-MM-01', or 'yyyy-MM').
CREATE TABLE ListedPrice (
    ListedPriceId INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,
    ActiveDate TEXT NOT NULL,
    Price NUMERIC,
    RefePrice NUMERIC
);

CREATE TABLE TargetForincentive (
    TargetId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL,
    ActiveDate TEXT NOT NULL,
    targetamount NUMERIC,
    Range TEXT,
    UNIQUE (EmployeeId, ActiveDate, Range) ON CONFLICT REPLACE
);

CREATE TABLE OutletByMonth (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopId INTEGER NOT NULL,
    ActiveDate TEXT NOT NULL
);

CREATE TABLE ProductTarget (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ActiveDate TEXT NOT NULL,
    ShopId INTEGER NOT NULL,
    ProductId INTEGER,
    ProductName TEXT,
    RangeSellout TEXT,
    TargetQty INTEGER,
    TargetAmt NUMERIC,
    ProductIndex INTEGER,
    SelloutIndex INTEGER,
    DisplayIndex INTEGER
);

CREATE TABLE OutletActivity (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopId INTEGER NOT NULL,
    ActiveDate TEXT NOT NULL
);

INSERT INTO Position (Position, PositionName, Level) VALUES
    ('Admin', 'Admin', 1), ('PM', 'Project manager', 2), ('Sup', 'Supervisor', 3),
    ('Leader', 'Leader', 4), ('PC', 'PC', 5), ('CUSTOMER', 'Customer', NULL);

INSERT INTO Location (Region, City) VALUES
    ('Miền Bắc', 'Hà Nội'), ('Miền Bắc', 'Hải Phòng'), ('Miền Trung', 'Đà Nẵng'),
    ('Miền Nam', 'Hồ Chí Minh'), ('Miền Nam', 'Cần Thơ');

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

CREATE TABLE TimeShift (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ShiftName TEXT NOT NULL,
    FromTime TEXT,
    ToTime TEXT,
    AccountId INTEGER REFERENCES Account(AccountId)
);
INSERT INTO TimeShift (ShiftName, FromTime, ToTime, AccountId) VALUES
    ('Ca sáng', '08:00', '14:00', 1), ('Ca chiều', '14:00', '22:00', 1), ('Cả ngày', '08:00', '22:00', 1);

-- Training lessons (courses) of an account and their slides; "sort" is the order the sort popups set.
INSERT INTO Account (AccountId, AccountName) VALUES (3, 'Draviria');

CREATE TABLE Lessons (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseType TEXT,
    AccountId INTEGER REFERENCES Account(AccountId),
    AccountName TEXT,
    CourseName TEXT NOT NULL,
    ProductId INTEGER,
    ProductName TEXT,
    sort INTEGER NOT NULL DEFAULT 0
);

-- SlideContent is the address of the slide's image, video or (IsDocument) document.
CREATE TABLE Lesson_bank (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    LessonId INTEGER NOT NULL,
    SlideContent TEXT,
    IsVideo INTEGER NOT NULL DEFAULT 0,
    IsDocument INTEGER NOT NULL DEFAULT 0,
    SlideIndex INTEGER NOT NULL DEFAULT 0,
    status INTEGER,
    sort INTEGER NOT NULL DEFAULT 0
);

-- The question bank of a course (CourseId = Lessons.Id); ansTrue names the right answer.
CREATE TABLE TrainingQuestions (
    QuestionId INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseId INTEGER NOT NULL,
    QuestionName TEXT NOT NULL,
    KindOfType TEXT,
    ansA TEXT,
    ansB TEXT,
    ansC TEXT,
    ansD TEXT,
    ansE TEXT,
    ansF TEXT,
    ansTrue TEXT,
    numHeight INTEGER NOT NULL DEFAULT 0
);

-- Monthly quantities per dealer (ObjectId) and region (ActiveDate is the month's first day).
CREATE TABLE OutletSumTemp (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Region TEXT,
    ObjectId INTEGER NOT NULL,
    ActiveDate DATETIME NOT NULL,
    qty INTEGER NOT NULL
);

-- Working plan: the shift of an employee on a day (WorkingDate 'yyyy-MM-dd'; ShiftType the shift's name, "Off" a day off).
CREATE TABLE WorkingPlan (
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    WorkingDate DATE NOT NULL,
    ShiftType TEXT,
    ShiftId INTEGER,
    ShopId INTEGER,
    PRIMARY KEY (EmployeeId, WorkingDate)
);

-- Shift change requests: ShiftType is the asked shift; BlockStatus the approval key of the mail's links, '1' once confirmed.
CREATE TABLE EditWorkPlan (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    WorkingDate DATE NOT NULL,
    ShiftType TEXT,
    Comment TEXT,
    BlockStatus TEXT,
    ConfirmBy INTEGER,
    CreatedDate DATETIME DEFAULT CURRENT_TIMESTAMP
);

-- Timesheet cards: an employee's check-in and check-out at a shop on a day.
CREATE TABLE Attendance (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    ShopId INTEGER,
    AttendantDate DATE NOT NULL,
    ShiftType TEXT,
    CheckIn DATETIME,
    CheckOut DATETIME
);

-- Exams of a testing course (CourseId = Lessons.Id): open from FromDate to ToDate, NoQuestion questions drawn from the
-- course's bank, Timer minutes to answer them.
CREATE TABLE TrainingExam (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseId INTEGER NOT NULL,
    FromDate DATETIME NOT NULL,
    ToDate DATETIME NOT NULL,
    NoQuestion INTEGER NOT NULL,
    Timer INTEGER NOT NULL
);

-- An employee's place in an exam: Finish the attempt last finished, NoCorrect and Percent its result; the Knowledge and
-- Manner scores of his supervisor's assessment, with who gave them.
CREATE TABLE TrainingCourses (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ExamId INTEGER NOT NULL REFERENCES TrainingExam(Id),
    EmployeeId INTEGER NOT NULL REFERENCES Employee(EmployeeId),
    Finish INTEGER NOT NULL DEFAULT 0,
    NoCorrect INTEGER,
    Percent DOUBLE,
    FinishDate DATETIME,
    Knowledge INTEGER,
    KnowledgeBy INTEGER,
    Manner INTEGER,
    MannerBy INTEGER,
    UNIQUE (ExamId, EmployeeId)
);

-- The questions of an employee's attempt (Finish) at a course: AnsChoose the answer given, AnsKey the right one.
CREATE TABLE TrainingLog (
    LogId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL,
    CourseId INTEGER NOT NULL,
    Finish INTEGER NOT NULL,
    QuestionId INTEGER NOT NULL,
    AnsChoose TEXT,
    AnsKey TEXT,
    CreatedDate DATETIME
);
-- Stock counts of the PCs (BlockStatus: the level that may still edit the row, see Permission.GetBlock; Confirm raises it).
CREATE TABLE Stock (
    StockId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER NOT NULL,
    ShopId INTEGER NOT NULL,
    ProductId INTEGER NOT NULL,
    StockDate TEXT NOT NULL,
    Quantity INTEGER,
    BlockStatus INTEGER NOT NULL DEFAULT -1,
    CreatedDate DATETIME,
    ConfirmDate DATETIME,
    Deleted INTEGER NOT NULL DEFAULT 0
);

-- Display counts by shop and model (ReportDate 'yyyy-MM-dd'); rows come from the PCs, the grid and the import.
CREATE TABLE StockDisplay (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER,
    ShopId INTEGER,
    ReportDate TEXT,
    Product TEXT,
    Model TEXT,
    Display INTEGER,
    CreatedDate DATETIME,
    ConfirmDate DATETIME,
    WeekConfirm INTEGER,
    YearConfirm INTEGER,
    BlockStatus INTEGER NOT NULL DEFAULT -1,
    Deleted INTEGER NOT NULL DEFAULT 0
);

-- Display photos (PhotoUrl from the site root, e.g. /UploadFiles/Display/x.jpg).
CREATE TABLE ImageDisplay (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER,
    ShopId INTEGER,
    ReportDate TEXT,
    Product TEXT,
    Model TEXT,
    PhotoUrl TEXT,
    BinaryImg BLOB,
    Comment TEXT,
    isExport INTEGER NOT NULL DEFAULT 0,
    BlockStatus INTEGER NOT NULL DEFAULT -1,
    CreatedDate DATETIME,
    Deleted INTEGER NOT NULL DEFAULT 0
);

-- Monthly shop-checking files of an account (Active 0 = removed).
CREATE TABLE ShopChecking (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER,
    AccountName TEXT,
    FileName TEXT,
    FilePath TEXT,
    FileType TEXT,
    Month INTEGER,
    Year INTEGER,
    Active INTEGER NOT NULL DEFAULT 1,
    CreatedDate DATETIME
);

-- Answers of the task questions (AnsPath: an image from the site root).
CREATE TABLE TaskAnswer (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BankId INTEGER,
    AnsContent TEXT,
    AnsMark INTEGER,
    AnsPath TEXT
);

ALTER TABLE Products ADD COLUMN GroupName TEXT;
-- Articles: news, events, forum posts and notices (ArticleType); DatePost "yyyy-MM-dd HH:mm:ss".
CREATE TABLE Articles (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleName TEXT,
    ArticleType TEXT,
    ArticleContent TEXT,
    DatePost TEXT,
    Position TEXT,
    Region TEXT,
    StatusId INTEGER,
    StatusName TEXT,
    ImagePath TEXT,
    FilePath TEXT
);

-- The slides of an article, in the order of their Index; ImageName their caption.
CREATE TABLE ArticlesGallery (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleId INTEGER REFERENCES Articles(Id),
    ImagePath TEXT,
    "Index" INTEGER NOT NULL DEFAULT 0,
    ImageName TEXT
);

-- Sell-out: the sales of the PCs (SaleDate is the day's text 'yyyy-MM-dd'; BlockStatus the level that may still edit it).
CREATE TABLE SaleOut (
    SaleId INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER,
    EmployeeId INTEGER,
    ShopId INTEGER,
    SaleDate TEXT,
    Color TEXT,
    Quantity INTEGER,
    Price NUMERIC,
    CusName TEXT,
    CusPhone TEXT,
    CussAdd TEXT,
    CreatedDate DATETIME,
    BlockStatus INTEGER NOT NULL DEFAULT 0,
    Deleted INTEGER NOT NULL DEFAULT 0,
    HashCode TEXT,
    autoDate DATETIME
);

-- Sell-out rows of an uploaded workbook, by codes, until they are confirmed into SaleOut.
CREATE TABLE SaleOutTemp (
    SaleId INTEGER PRIMARY KEY AUTOINCREMENT,
    Model TEXT,
    ShopCode TEXT,
    EmployeeCode TEXT,
    SaleDate TEXT,
    Color TEXT,
    Quantity INTEGER,
    Price NUMERIC,
    CusName TEXT,
    CusPhone TEXT,
    CussAdd TEXT,
    BlockStatus INTEGER,
    Deleted INTEGER NOT NULL DEFAULT 0,
    UserId INTEGER
);

CREATE TABLE Log (
    LogId INTEGER PRIMARY KEY AUTOINCREMENT,
    IPAddress TEXT,
    CreatedOn DATETIME,
    LogTypeID INTEGER,
    Message TEXT,
    Exception TEXT,
    PageURL TEXT,
    ReferrerURL TEXT,
    user_name TEXT
);

-- Colours of the sale form; ObjType is the product they belong to (empty: every product).
CREATE TABLE Color (
    ColorId INTEGER PRIMARY KEY AUTOINCREMENT,
    ColorName TEXT NOT NULL,
    ObjType TEXT
);
INSERT INTO Color (ColorName, ObjType) VALUES ('Đen', NULL), ('Trắng', NULL), ('Bạc', NULL);

-- Brands of the price survey and of the competitor records (PriceByBrand's brand ids).
CREATE TABLE Brand (
    BrandId INTEGER PRIMARY KEY,
    BrandName TEXT NOT NULL
);
INSERT INTO Brand (BrandId, BrandName) VALUES
    (1, 'Hitachi'), (2, 'LG'), (3, 'Toshiba'), (4, 'Panasonic'), (5, 'Samsung'),
    (6, 'Aqua'), (7, 'Electrolux'), (8, 'Sharp'), (9, 'Mitsubishi'), (10, 'Beko');

-- The models of every brand in the price survey, and the survey's prices (bulk-copy target; AccountId = the dealer's ObjectId).
CREATE TABLE ProductByBrand (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BrandId INTEGER,
    BrandName TEXT,
    Product TEXT,
    Cat TEXT,
    Range TEXT,
    Model TEXT NOT NULL,
    Cap TEXT
);

CREATE TABLE PriceByBrand (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ReportDate TEXT NOT NULL,
    BrandId INTEGER,
    AccountId INTEGER,
    Model TEXT,
    Price NUMERIC,
    ProductId INTEGER
);

-- Prices found at the shops for the models (Products), with the promotion's dates.
CREATE TABLE PriceReport (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopId INTEGER NOT NULL REFERENCES Outlet(ShopId),
    ProductId INTEGER NOT NULL REFERENCES Products(ProductId),
    EmployeeId INTEGER,
    Price NUMERIC,
    FromDate DATETIME,
    ToDate DATETIME,
    ReportDate DATETIME NOT NULL
);

-- Price-activity documents (files under /UploadFiles/PriceActivity/); Active 0 = removed.
CREATE TABLE PriceActivity (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ActivityName TEXT,
    ActivityDate DATETIME,
    FilePath TEXT,
    FileType TEXT,
    BrandId INTEGER,
    BrandName TEXT,
    DealerId INTEGER,
    DealerName TEXT,
    Active INTEGER NOT NULL DEFAULT 1,
    CreateDate DATETIME
);

-- Competitor prices and displays recorded by the PCs at their outlets.
CREATE TABLE Compertitor (
    CompertitorId INTEGER PRIMARY KEY AUTOINCREMENT,
    EmployeeId INTEGER REFERENCES Employee(EmployeeId),
    ShopId INTEGER REFERENCES Outlet(ShopId),
    ReportDate DATETIME,
    Brand TEXT,
    Product TEXT,
    Model TEXT,
    Type TEXT,
    Quantity INTEGER,
    BlockStatus INTEGER NOT NULL DEFAULT -1,
    Deleted INTEGER NOT NULL DEFAULT 0,
    reporttype TEXT
);

-- Surveys (Task) and their questions (TaskBank); their answer choices are in TaskAnswer.
CREATE TABLE Task (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER,
    AccountName TEXT,
    Region TEXT,
    Position TEXT,
    Category TEXT,
    TaskName TEXT,
    TaskType TEXT,
    FromDate DATETIME,
    ToDate DATETIME,
    Active INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE TaskBank (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TaskId INTEGER NOT NULL REFERENCES Task(Id),
    BankContent TEXT,
    BankType TEXT,
    ControllType TEXT,
    Required INTEGER NOT NULL DEFAULT 0,
    BankIndex INTEGER,
    BankPath TEXT
);

-- The answers of each employee; TaskReport: the answer counts of the finished surveys (ResultTime = times chosen).
CREATE TABLE TaskResult (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TaskId INTEGER NOT NULL,
    EmployeeId INTEGER NOT NULL,
    BankId INTEGER NOT NULL,
    AnsId INTEGER,
    AnsMark NUMERIC,
    AnsText TEXT,
    ResultTime INTEGER,
    ResultDate DATETIME
);

CREATE TABLE TaskReport (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TaskId INTEGER NOT NULL,
    BankId INTEGER NOT NULL,
    AnsId INTEGER,
    ResultTime INTEGER NOT NULL DEFAULT 1
);

-- Outlet issues: each report of an issue is a row (ParentID: the first report), IssueId its state (IssueState),
-- statusid the reviewer's status; IssuedImage: the photos of a report.
CREATE TABLE IssueState (
    IssueId INTEGER PRIMARY KEY,
    StateName TEXT NOT NULL
);
INSERT INTO IssueState (IssueId, StateName) VALUES (1, 'Báo hư'), (2, 'Báo hư lần 2'), (3, 'Chờ sửa'), (4, 'Hoàn thành');

CREATE TABLE Issued (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ParentID INTEGER,
    ShopId INTEGER NOT NULL,
    EmployeeId INTEGER NOT NULL,
    ReportDate DATETIME NOT NULL,
    Product TEXT,
    IssueName TEXT,
    IssueId INTEGER NOT NULL REFERENCES IssueState(IssueId),
    statusid INTEGER,
    Note TEXT
);

CREATE TABLE IssuedImage (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopId INTEGER NOT NULL,
    EmployeeId INTEGER NOT NULL,
    ReportDate DATETIME NOT NULL,
    IssueId INTEGER NOT NULL,
    ImagePath TEXT
);

INSERT INTO Menu (MenuId, ParentId, MenuName, Url, Position, SortOrder) VALUES
    (140, NULL, 'Khảo sát', '~/Pages/Employee/Tasks.aspx', 'PC', 1),
    (141, NULL, 'Sự cố', '~/Pages/Employee/Issuedlist.aspx', 'PC', 2),
    (142, 141, 'Báo sự cố', '~/Pages/Employee/Issue.aspx', 'PC', 1);

-- The photos and comments of an attendance's check-in and check-out.
ALTER TABLE Attendance ADD COLUMN ImgIn BLOB;
ALTER TABLE Attendance ADD COLUMN CommentIn TEXT;
ALTER TABLE Attendance ADD COLUMN ImgOut BLOB;
ALTER TABLE Attendance ADD COLUMN CommentOut TEXT;
