/*
 * Base parsing shared by the service replies; every JSON constructor of a derived class runs this
 * first. It wraps the reply in Response and Request objects and passes any user or completed
 * achievements to the achievement manager. It then has the initialization manager check the
 * reply's version.
 */
using System;
using System.Collections.Generic;

public abstract class GameServiceResponse
{
  public GameServiceResponse ()
  {
  }

  public GameServiceResponse (DorvaDex.Data.JSONObject json)
  {
    Response = new ServiceBasicData (json);
    Request = new ServiceRequestData (json);
    
    // Update achievements 
    if (json.HasField ("user_achievements"))
    {
      List<ServiceAchievementData> achievements = new List<ServiceAchievementData> ();
      foreach (DorvaDex.Data.JSONObject achievement in json.GetField("user_achievements").list)
      {
        achievements.Add (new ServiceAchievementData (achievement));
      }

      Managers.Achievement.UpdateAchievements ( achievements );
    }

    if (json.HasField ("completed_achievements"))
    {
      List<ServiceAchievementData> completed = new List<ServiceAchievementData> ();
      foreach (DorvaDex.Data.JSONObject achievement in json.GetField("completed_achievements").list)
      {
        completed.Add (new ServiceAchievementData (achievement));
      }

      Managers.Achievement.UpdateCompleted ( completed );
    }
    
    // Runs on every parsed reply, even when no achievement field is present.
    Managers.Initialization.CheckVersion(Response.Version);
  }

  public ServiceBasicData Response { get; set; }

  public ServiceRequestData Request { get; set; }
}
