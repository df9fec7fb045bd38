using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static AppConstants;

/// <summary>
/// Talks to the event platform's server through APIRequest, with AppConstants' routes joined to
/// API_URL. Answers are JSON; the calls about the visitor's journey line do nothing until the
/// visitor is registered (journey line Id 0). Failed calls are logged and dropped.
/// </summary>
public class APIManager : MonoBehaviour
{
    private static APIManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// The live manager; one is made, kept across scenes, when there is none.
    /// </summary>
    public static APIManager GetInstance()
    {
        if (Instance == null)
            new GameObject("APIManager").AddComponent<APIManager>();
        return Instance;
    }

    /// <summary>
    /// POST visitors/register. On success the visitor gets its Id, registration date, journey line
    /// Id and team, is saved and the registration listeners hear REGISTRATION_OK; a taken name
    /// gives REGISTRATION_USERNAME_ALREADY_TAKEN, any other failure REGISTRATION_NOT_INTERNET.
    /// </summary>
    public void RegisterPlayer(Visitor V)
    {
        WWWForm Form = new WWWForm();
        Form.AddField("name", V.Name ?? string.Empty);
        Form.AddField("email", V.Email ?? string.Empty);
        Form.AddField("email_can_be_used", V.EmailCanBeUsed ? "1" : "0");

        APIRequest.PostRequest(API_URL + API_VISITOR_REGISTRATION, Form, Request =>
        {
            if (Request.IsError)
            {
                VisitorManager.GetInstance().CommitRegistration(Request.ResponseCode == 409 ? REGISTRATION_USERNAME_ALREADY_TAKEN : REGISTRATION_NOT_INTERNET);
                return;
            }
            JObject Json = JObject.Parse(Request.Text);
            V.Id = (int)Json["id"];
            V.RegistrationDate = (DateTime)Json["registration_date"];
            V.VisitorData.Id = (int)Json["journey_line"]["id"];
            V.VisitorData.Team = ReadTeam(Json["journey_line"]["team"]);
            V.Persist();
            VisitorManager.GetInstance().CommitRegistration(REGISTRATION_OK);
        }).Launch();
    }

    /// <summary>
    /// POST journeys/lines/{id}/update_score_level with the journey line's score.
    /// </summary>
    public void UpdateVisitorScore()
    {
        if (Line == null) return;
        WWWForm Form = new WWWForm();
        Form.AddField("score", Line.Score.ToString(CultureInfo.InvariantCulture));
        Post(LineRoute(API_JOURNEYLINES_UPDATE_SCORE), Form, null);
    }

    /// <summary>
    /// POST journeys/lines/{id}/update_finished once the game is finished.
    /// </summary>
    public void UpdateFinished()
    {
        if (Line == null) return;
        WWWForm Form = new WWWForm();
        Form.AddField("finished", Line.Finished ? "1" : "0");
        Post(LineRoute(API_JOURNEYLINES_UPDATE_FINISHED), Form, null);
    }

    /// <summary>
    /// GET journeys/lines/{id}/get_scores: VisitorManager.Ranking becomes the server's list, best
    /// first, as visitors with Id, Name, score and team.
    /// </summary>
    public void UpdateScoreInfos()
    {
        if (Line == null) return;
        Get(LineRoute(API_SCORES_GET_INFOS), Json =>
        {
            VisitorManager.GetInstance().Ranking.Clear();
            foreach (JToken Row in Json)
            {
                Visitor V = new Visitor { Id = (int)Row["id"], Name = (string)Row["name"] };
                V.VisitorData.Score = (float)Row["score"];
                V.VisitorData.Team = ReadTeam(Row["team"]);
                VisitorManager.GetInstance().AddVisitorToRanking(V);
            }
        });
    }

    /// <summary>
    /// GET journeys/lines/{id}/update_step_variable: keeps the server's game time and walked
    /// distance in the journey line, saves it and stamps VisitorManager.LastUpdate.
    /// </summary>
    public void UpdateStepVariables()
    {
        if (Line == null) return;
        Get(LineRoute(API_JOURNEYLINES_UPDATE_STEP), Json =>
        {
            JourneyLine L = Line;
            if (L == null) return;
            L.CurrentGameTime = (int)Json["current_game_time"];
            L.WalkedKilometers = (float)Json["walked_kilometers"];
            L.Persist();
            VisitorManager.GetInstance().LastUpdate = DateTime.Now;
        });
    }

    /// <summary>
    /// POST questions/{waypointId} with the visitor's answer.
    /// </summary>
    public void UpdateQuestionInfos(int WaypointId, int AnswerNumber)
    {
        if (Line == null) return;
        WWWForm Form = LineForm();
        Form.AddField("answer", AnswerNumber.ToString());
        Post(API_QUESTION_UPDATE + WaypointId, Form, null);
    }

    /// <summary>
    /// POST waypoints/upgrade_scan_count/{waypointId}: one more scan of that waypoint.
    /// </summary>
    public void AddWaypointScan(int WaypointId)
    {
        if (Line == null) return;
        Post(API_WAYPOINT_SCAN_UPDATE + WaypointId, LineForm(), null);
    }

    /// <summary>
    /// POST pictures/upload (multipart, the JPG as "picture").
    /// </summary>
    public void UploadImage(byte[] Picture)
    {
        if (Line == null) return;
        WWWForm Form = LineForm();
        Form.AddBinaryData("picture", Picture, "picture.jpg", "image/jpeg");
        Post(API_PICTURES_UPLOAD, Form, null);
    }

    /// <summary>
    /// GET pictures/journeyline/{id}: each url (without protocol) is added to the visitor's
    /// pictures.
    /// </summary>
    public void GetPictures()
    {
        if (Line == null) return;
        Get(API_GET_PICTURES + Line.Id, Json =>
        {
            foreach (JToken Url in Json)
                VisitorManager.GetInstance().AddPictureUrl((string)Url);
        });
    }

    // The registered visitor's journey line, or null.
    private static JourneyLine Line
    {
        get
        {
            Visitor V = VisitorManager.GetInstance().CurrentVisitor;
            return V == null || V.VisitorData == null || V.VisitorData.Id == 0 ? null : V.VisitorData;
        }
    }

    private static string LineRoute(string Route)
    {
        return API_JOURNEYLINES_URL + Line.Id + Route;
    }

    private static WWWForm LineForm()
    {
        WWWForm Form = new WWWForm();
        Form.AddField("journey_line", Line.Id.ToString());
        return Form;
    }

    private static Team ReadTeam(JToken Json)
    {
        return Json == null || Json.Type == JTokenType.Null ? null : new Team { Id = (int)Json["id"], Name = (string)Json["name"] };
    }

    private static void Get(string Route, Action<JToken> Done)
    {
        Send(APIRequest.GetRequest(API_URL + Route), Done);
    }

    private static void Post(string Route, WWWForm Form, Action<JToken> Done)
    {
        Send(APIRequest.PostRequest(API_URL + Route, Form), Done);
    }

    private static void Send(APIRequest Request, Action<JToken> Done)
    {
        Request.OnCompleted += R =>
        {
            if (R.IsError)
                Debug.LogWarning("API " + R.Url + " failed: " + R.Text);
            else if (Done != null)
                Done(JToken.Parse(R.Text));
        };
        Request.Launch();
    }
}
