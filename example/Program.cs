using System;
using BusinessLogic;

DoctorDetails objDoctor = new DoctorDetails { prpDoctorName = "Dr. Asha Rao", prpSpecialised = "Cardiology", prpAvailableTime = "10:00-13:00", prpEmailId = "asha.rao@example.com" };
Console.WriteLine("Add doctor: " + objDoctor.SaveDrDetails("i"));
objDoctor.prpRecID = 1;
objDoctor.prpAvailableTime = "14:00-17:00";
Console.WriteLine("Update doctor 1: " + objDoctor.SaveDrDetails("u"));

TestDetails objTest = new TestDetails { prpNameOfTest = "Lipid Profile", prpSampleType = "Blood", prpSpecialInfo = "Fasting 12 hours", prpTurnAroundTime = "24 hours", prpPrice = 450.50m };
Console.WriteLine("Add test: " + objTest.SaveTestDetails("i"));
objTest.prpRecID = 1;
objTest.prpPrice = 499.75m;
Console.WriteLine("Update test 1: " + objTest.SaveTestDetails("u"));

ChangePwd objChangePwd = new ChangePwd { prpUsername = "admin", prpPassword = "N3wPassw0rd" };
Console.WriteLine("Change password of admin: " + objChangePwd.Save("u"));
