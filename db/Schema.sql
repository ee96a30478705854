-- Tables and stored procedures of the hospital/laboratory system (PostgreSQL 15).
DROP TABLE IF EXISTS Users, DoctorDetails, TestDetails;

CREATE TABLE Users (UserName varchar(100) PRIMARY KEY, Password varchar(50) NOT NULL);
INSERT INTO Users VALUES ('admin', 'admin');

CREATE TABLE DoctorDetails (
    RecId bigint GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    DoctorName varchar(100) NOT NULL,
    Specilisation varchar(100) NOT NULL,
    AvailableTimings varchar(200) NOT NULL,
    EmailId varchar(100) NOT NULL);

CREATE TABLE TestDetails (
    RecId bigint GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    NameOfTest varchar(100) NOT NULL,
    SampleType varchar(100) NOT NULL,
    SpecialInfo varchar(500) NOT NULL,
    TurnAroundTime varchar(100) NOT NULL,
    Price numeric NOT NULL);

CREATE OR REPLACE PROCEDURE PrcChangePassword(UserName varchar, Password varchar, INOUT Message varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Users u SET Password = Password WHERE u.UserName = UserName;
    Message := CASE WHEN FOUND THEN 'Password Changed Successfully' ELSE 'User Not Found' END;
END $$;

CREATE OR REPLACE PROCEDURE PrcInsertDoctorDetails(DoctorName varchar, Specilisation varchar,
    AvailableTimings varchar, EmailId varchar, INOUT Message varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO DoctorDetails (DoctorName, Specilisation, AvailableTimings, EmailId)
    VALUES (DoctorName, Specilisation, AvailableTimings, EmailId);
    Message := 'Record Saved Successfully';
END $$;

CREATE OR REPLACE PROCEDURE PrcUpdateDoctorDetails(RecId bigint, DoctorName varchar, Specilisation varchar,
    AvailableTimings varchar, EmailId varchar, INOUT Message varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DoctorDetails d SET DoctorName = DoctorName, Specilisation = Specilisation,
        AvailableTimings = AvailableTimings, EmailId = EmailId
    WHERE d.RecId = RecId;
    Message := CASE WHEN FOUND THEN 'Record Updated Successfully' ELSE 'Record Not Found' END;
END $$;

CREATE OR REPLACE PROCEDURE PrcInsertTestDetails(NameOfTest varchar, SampleType varchar, SpecialInfo varchar,
    TurnAroundTime varchar, Price numeric, INOUT Message varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO TestDetails (NameOfTest, SampleType, SpecialInfo, TurnAroundTime, Price)
    VALUES (NameOfTest, SampleType, SpecialInfo, TurnAroundTime, Price);
    Message := 'Record Saved Successfully';
END $$;

CREATE OR REPLACE PROCEDURE PrcUpdateTestDetails(RecId bigint, NameOfTest varchar, SampleType varchar,
    SpecialInfo varchar, TurnAroundTime varchar, Price numeric, INOUT Message varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE TestDetails t SET NameOfTest = NameOfTest, SampleType = SampleType, SpecialInfo = SpecialInfo,
        TurnAroundTime = TurnAroundTime, Price = Price
    WHERE t.RecId = RecId;
    Message := CASE WHEN FOUND THEN 'Record Updated Successfully' ELSE 'Record Not Found' END;
END $$;
