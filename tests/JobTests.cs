using System;
using BusinessLogic;
using Npgsql;
using Xunit;

public class JobTests
{
    private static object[] Row(string strSql, object objKey)
    {
        using NpgsqlConnection objConnection = new NpgsqlConnection("Host=127.0.0.1;Username=hospital;Password=hospital;Database=hospital");
        objConnection.Open();
        using NpgsqlCommand objCommand = new NpgsqlCommand(strSql, objConnection);
        objCommand.Parameters.AddWithValue(objKey);
        using NpgsqlDataReader objReader = objCommand.ExecuteReader();
        objReader.Read();
        object[] objValues = new object[objReader.FieldCount];
        objReader.GetValues(objValues);
        return objValues;
    }

    private static DoctorDetails NewDoctor() => new DoctorDetails { prpDoctorName = Guid.NewGuid().ToString(), prpSpecialised = "Cardiology", prpAvailableTime = "10-13", prpEmailId = "a@b.in" };

    private static TestDetails NewTest() => new TestDetails { prpNameOfTest = Guid.NewGuid().ToString(), prpSampleType = "Blood", prpSpecialInfo = "Fasting", prpTurnAroundTime = "1 day", prpPrice = 450.50m };

    [Fact]
    public void ChangePassword_StoresNewPassword()
    {
        ChangePwd objChangePwd = new ChangePwd { prpUsername = "admin", prpPassword = Guid.NewGuid().ToString() };
        Assert.Equal("Password Changed Successfully", objChangePwd.Save("u"));
        Assert.Equal(objChangePwd.prpPassword, Row("SELECT Password FROM Users WHERE UserName = $1", "admin")[0]);
    }

    [Fact]
    public void InsertDoctor_StoresRow()
    {
        DoctorDetails objDoctor = NewDoctor();
        Assert.Equal("Record Saved Successfully", objDoctor.SaveDrDetails("i"));
        Assert.Equal(new object[] { "Cardiology", "10-13", "a@b.in" }, Row("SELECT Specilisation, AvailableTimings, EmailId FROM DoctorDetails WHERE DoctorName = $1", objDoctor.prpDoctorName));
    }

    [Fact]
    public void UpdateDoctor_ChangesRow()
    {
        DoctorDetails objDoctor = NewDoctor();
        objDoctor.SaveDrDetails("i");
        objDoctor.prpRecID = (int)(long)Row("SELECT RecId FROM DoctorDetails WHERE DoctorName = $1", objDoctor.prpDoctorName)[0];
        objDoctor.prpSpecialised = "Neurology";
        Assert.Equal("Record Updated Successfully", objDoctor.SaveDrDetails("u"));
        Assert.Equal("Neurology", Row("SELECT Specilisation FROM DoctorDetails WHERE RecId = $1", (long)objDoctor.prpRecID)[0]);
    }

    [Fact]
    public void InsertTest_StoresRow()
    {
        TestDetails objTest = NewTest();
        Assert.Equal("Record Saved Successfully", objTest.SaveTestDetails("i"));
        Assert.Equal(new object[] { "Blood", "Fasting", "1 day", 450.50m }, Row("SELECT SampleType, SpecialInfo, TurnAroundTime, Price FROM TestDetails WHERE NameOfTest = $1", objTest.prpNameOfTest));
    }

    [Fact]
    public void UpdateTest_ChangesRow()
    {
        TestDetails objTest = NewTest();
        objTest.SaveTestDetails("i");
        objTest.prpRecID = (int)(long)Row("SELECT RecId FROM TestDetails WHERE NameOfTest = $1", objTest.prpNameOfTest)[0];
        objTest.prpPrice = 499.75m;
        Assert.Equal("Record Updated Successfully", objTest.SaveTestDetails("u"));
        Assert.Equal(499.75m, Row("SELECT Price FROM TestDetails WHERE RecId = $1", (long)objTest.prpRecID)[0]);
    }

    [Fact]
    public void Update_OfMissingUserOrRecord_ReturnsProcedureMessage()
    {
        Assert.Equal("User Not Found", new ChangePwd { prpUsername = "nobody", prpPassword = "x" }.Save("u"));
        DoctorDetails objDoctor = NewDoctor();
        objDoctor.prpRecID = int.MaxValue;
        Assert.Equal("Record Not Found", objDoctor.SaveDrDetails("u"));
        TestDetails objTest = NewTest();
        objTest.prpRecID = int.MaxValue;
        Assert.Equal("Record Not Found", objTest.SaveTestDetails("u"));
    }

    [Fact]
    public void NullField_ReturnsFailureMessage()
    {
        Assert.Equal("Update Operation Failed", new ChangePwd { prpUsername = "admin" }.Save("u"));
        Assert.Equal("Save Operation Failed", new DoctorDetails().SaveDrDetails("i"));
        Assert.Equal("Update Operation Failed", new DoctorDetails().SaveDrDetails("u"));
        Assert.Equal("Save Operation Failed", new TestDetails().SaveTestDetails("i"));
        Assert.Equal("Update Operation Failed", new TestDetails().SaveTestDetails("u"));
    }
}
