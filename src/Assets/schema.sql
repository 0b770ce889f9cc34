-- The template of the local database (Assets/virtual.sys, made from this file at build time).
-- DAL copies it on first run, encrypts it and reads the columns by position, so their order is
-- part of the contract.

CREATE TABLE Department (
    Id INTEGER PRIMARY KEY,
    Name TEXT NOT NULL
);

CREATE TABLE Project (
    Id INTEGER PRIMARY KEY,
    Name TEXT NOT NULL
);

CREATE TABLE Skill (
    Id INTEGER PRIMARY KEY,
    Subject TEXT NOT NULL,
    isTransfer INTEGER NOT NULL,
    idProject INTEGER NOT NULL
);

CREATE TABLE Task (
    Id INTEGER PRIMARY KEY,
    TaskType INTEGER NOT NULL,
    Id_Project INTEGER NOT NULL,
    Memo TEXT,
    TaskGuid TEXT NOT NULL UNIQUE,
    Start INTEGER NOT NULL,
    Duration INTEGER NOT NULL,
    Completed INTEGER NOT NULL DEFAULT 0,
    NumberOfImages INTEGER NOT NULL DEFAULT 0,
    Id_Skill INTEGER,
    IsManual INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE TaskImage (
    Id INTEGER PRIMARY KEY,
    Id_Task INTEGER NOT NULL REFERENCES Task(Id) ON DELETE CASCADE,
    Image BLOB NOT NULL
);

CREATE INDEX TaskImage_Id_Task ON TaskImage(Id_Task);

CREATE TABLE Leave (
    Id INTEGER PRIMARY KEY,
    Start INTEGER NOT NULL,
    Finish INTEGER NOT NULL,
    TaskType INTEGER NOT NULL,
    Memo TEXT,
    TaskGuid TEXT NOT NULL UNIQUE
);

-- Task and Skill must refer to a project (and a task to a skill plan) that exists when they are
-- inserted. These are checked here rather than by REFERENCES, because the project and skill
-- lists are replaced as a whole (DAL.RefreshProjects, RefreshSkills) while unsent tasks wait.
CREATE TRIGGER Task_References BEFORE INSERT ON Task
WHEN NOT EXISTS (SELECT 1 FROM Project WHERE Id = NEW.Id_Project)
  OR (NEW.Id_Skill IS NOT NULL AND NOT EXISTS (SELECT 1 FROM Skill WHERE Id = NEW.Id_Skill))
BEGIN
    SELECT RAISE(ABORT, 'FOREIGN KEY constraint failed');
END;

CREATE TRIGGER Skill_References BEFORE INSERT ON Skill
WHEN NOT EXISTS (SELECT 1 FROM Project WHERE Id = NEW.idProject)
BEGIN
    SELECT RAISE(ABORT, 'FOREIGN KEY constraint failed');
END;

-- NumberOfImages counts the task's screenshots.
CREATE TRIGGER TaskImage_Added AFTER INSERT ON TaskImage
BEGIN
    UPDATE Task SET NumberOfImages = NumberOfImages + 1 WHERE Id = NEW.Id_Task;
END;

CREATE TRIGGER TaskImage_Removed AFTER DELETE ON TaskImage
BEGIN
    UPDATE Task SET NumberOfImages = NumberOfImages - 1 WHERE Id = OLD.Id_Task;
END;
