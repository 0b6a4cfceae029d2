-- The repository's tables, in the SQLite form that the start script loads into App_Data/TorvaFen.db.
CREATE TABLE [FileSystemInfos] (
    [Id] INTEGER PRIMARY KEY,
    [Path] NVARCHAR(1000),
    [Name] NVARCHAR(1000),
    [Owner] NVARCHAR(400),
    [CreationTime] DATETIME NOT NULL,
    [LastAccessTime] DATETIME NOT NULL,
    [LastWriteTime] DATETIME NOT NULL,
    [Length] BIGINT
);

CREATE TABLE [Requests] (
    [Id] INTEGER PRIMARY KEY,
    [Path] NVARCHAR(1000),
    [User] NVARCHAR(400),
    [DateRequested] DATETIME NOT NULL,
    [DateSent] DATETIME
);

CREATE TABLE [Users] (
    [Username] NVARCHAR(400) NOT NULL PRIMARY KEY,
    [Password] NVARCHAR(400),
    [Key] NVARCHAR(100),
    [Value] NVARCHAR(100)
);
