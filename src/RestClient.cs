/*
 * Wraps the server's versioned REST API for the client. PostAsync and GetAsync build each address
 * from a server root (the stored ServerURL unless one is passed), "/api/v1/" and an endpoint path,
 * add the stored Bearer token when asked, and hand each response to HandleResponse. HandleResponse
 * turns the status into an ApiResult, deserializing the body on success and extracting an error
 * message otherwise. On a 401 to a token-bearing first attempt, it calls RefreshAuthTokenAsync,
 * which saves a new token in the application settings, and then repeats the original call once.
 * Because each call reads the token from settings afresh, the retry carries the new one. The other
 * methods are thin wrappers that choose an endpoint, a payload and a result type.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.Tokens;
using Shared;

namespace AgileTimeTrackingCore;

public static class RestClient
{

    /// <summary>
    /// Inserted between "/api/" and the endpoint name in every address, so "Tasks" becomes the
    /// server root plus "/api/v1/Tasks".
    /// </summary>
    public const string API_VERSION = "v1";

    /// <summary>
    /// Outcome of one call. Data is filled only on a success status when T isn't NoData.
    /// ErrorMessage is set only for non-success, non-401 replies that have a body.
    /// </summary>
    public class ApiResult<T>
    {
        public int ErrorCode;
        public string? ErrorMessage;

        public T? Data { get; set; }

        /// <summary>
        /// Starts as FailedToConnect in PostAsync and GetAsync. It keeps that value when the
        /// request throws HttpRequestException or when the status matches none of the codes
        /// HandleResponse maps.
        /// </summary>
        public CommunicationResultEnum Result { get; set; }
    }

    /// <summary>
    /// Mapped from HTTP status in HandleResponse. InvalidRefreshToken is set when the token refresh
    /// itself gets a 400, and BadPassword when a 401 may not be refreshed.
    /// </summary>
    public enum CommunicationResultEnum
    {
        OK,
        FailedToConnect,
        BadPassword,
        Conflict,
        NotFound,
        BadRequest,
        InvalidRefreshToken,
        InvalidOldPassword,
        Forbbiden,
        UnprocessableEntity,
        PaymentRequired
    }

    /// <summary>
    /// Runs on the new HttpClient after the Authorization header (and, in PostAsync, the Accept
    /// header) is set, so it can add or replace headers before the request is sent.
    /// </summary>
    public delegate void ClientSetup(HttpClient client);

    public static async Task<RestClient.ApiResult<T>> PostAsync<T>(object? data, string apiName, bool secured = true, HttpContent? httpContent = null, RestClient.ClientSetup? clientSetup = null, string? serverUrl = null, bool isRetry = false)
    {
        RestClient.ApiResult<T> result = new RestClient.ApiResult<T>();
        result.Result = RestClient.CommunicationResultEnum.FailedToConnect;

        // When data is given, it replaces any httpContent passed in. With null data, the caller's
        // content (for example a multipart form) is sent unchanged, or no body at all.
        if (data != null)
        {
            string js;
            // A string is treated as finished text and is not serialized, so ActivateAsync's key
            // goes out without JSON quoting. Any other object goes through Support.Serialize.
            if (data is string text)
                js = text;
            else
                js = Support.Serialize(data);

            // The text is passed through NativeCalls.GetPayload using Support's pointer helpers,
            // and the returned string is the body actually sent, labelled application/json.
            js = Support.GetString(NativeCalls.GetPayload(Support.GetPointer(js)));
            httpContent = new StringContent(js, System.Text.Encoding.UTF8, "application/json");
        }

        // A new client is made for every call, so headers set here or by clientSetup never carry
        // over into other calls.
        using (HttpClient httpClient = new HttpClient())
        {
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The token is read from settings on every call, which is why the retry after
            // RefreshAuthTokenAsync sends the refreshed token.
            if (secured)
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Properties.Settings.Default.AuthToken);
            }

            // Example: with no serverUrl and apiName "Skills/Delete", the address is the stored
            // ServerURL followed by "/api/v1/Skills/Delete".
            string address = ((serverUrl != null) ? serverUrl : Properties.Settings.Default.ServerURL) + "/api/" + API_VERSION + "/" + apiName;

            if (clientSetup != null) clientSetup(httpClient);
            try
            {
                using (HttpResponseMessage response = await httpClient.PostAsync(address, httpContent))
                {
                    // The retry callback repeats the call with the same data, httpContent, header
                    // callback and server after a successful token refresh. A 401 to the retry
                    // refreshes no more: it comes back as BadPassword.
                    result = await HandleResponse<T>(result, response, secured && !isRetry,
                      async () => await PostAsync<T>(data, apiName, secured, httpContent, clientSetup, serverUrl, true));
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {

            }
        }
        // Also reached after a connection failure, in which case Result is still FailedToConnect
        // and Data is unset.
        return result;
    }

    /// <summary>
    /// Unlike PostAsync, this sends no Accept header and no body. apiName may already carry a query
    /// string, which the wrappers below build.
    /// </summary>
    public static async Task<RestClient.ApiResult<T>> GetAsync<T>(string apiName, bool withToken = true, RestClient.ClientSetup? clientSetup = null, string? serverUrl = null, bool isRetry = false)
    {
        RestClient.ApiResult<T> result = new RestClient.ApiResult<T>();
        result.Result = RestClient.CommunicationResultEnum.FailedToConnect;

        using (HttpClient httpClient = new HttpClient())
        {
            if (withToken)
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Properties.Settings.Default.AuthToken);
            }

            if (clientSetup != null) clientSetup(httpClient);

            using (var request = new HttpRequestMessage())
            {
                string address = ((serverUrl != null) ? serverUrl : Properties.Settings.Default.ServerURL) + "/api/" + API_VERSION + "/" + apiName;
                request.RequestUri = new Uri(address);
                request.Method = HttpMethod.Get;
                try
                {
                    using (HttpResponseMessage response = await httpClient.SendAsync(request))
                    {
                        // Same retry pattern as PostAsync. Here withToken both controls the Bearer
                        // header and, on the first try, allows a refresh on 401.
                        return await HandleResponse<T>(result, response, withToken && !isRetry,
                        async () => await GetAsync<T>(apiName, withToken, clientSetup, serverUrl, true));
                    }
                }
                catch (System.Net.Http.HttpRequestException)
                {

                }
            }
        }
        // Reached only when SendAsync throws HttpRequestException, because the success path
        // returns from inside the using blocks. Result is then FailedToConnect.
        return result;
    }

    /// <summary>
    /// Fills result in place from the response and returns it, or returns the retried call's result
    /// instead. Here withToken means a refresh may be attempted, not just that a token was sent.
    /// </summary>
    private static async Task<RestClient.ApiResult<T>> HandleResponse<T>(RestClient.ApiResult<T> result, System.Net.Http.HttpResponseMessage response, bool withToken, Func<Task<RestClient.ApiResult<T>>> retry)
    {
        if (response.IsSuccessStatusCode)
        {
            result.Result = RestClient.CommunicationResultEnum.OK;
            // NoData marks calls whose reply body is ignored, so the body is neither read nor
            // deserialized.
            if (typeof(T) != typeof(NoData))
            {
                string js = await response.Content.ReadAsStringAsync();
                result.Data = Support.Deserialize<T>(js);
            }
        }
        else if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // RefreshAuthTokenAsync goes through GetAsync with withToken false, so a 401 on the
            // refresh request ends as BadPassword instead of starting another refresh.
            if (withToken)
            {
                var refreshResult = await RefreshAuthTokenAsync();

                if (refreshResult.Result == RestClient.CommunicationResultEnum.OK)

                {
                    // The retry passes isRetry true, so a second 401 comes back as BadPassword.
                    // Each original call gets at most one refresh.
                    return await retry();
                }
                else if (refreshResult.Result == CommunicationResultEnum.BadRequest)
                {
                    // A 400 from the refresh endpoint is reported as InvalidRefreshToken, which
                    // keeps it apart from a 400 to the caller's own request.
                    result.Result = RestClient.CommunicationResultEnum.InvalidRefreshToken;
                }
                else
                {
                    // Any other refresh outcome, such as FailedToConnect or NotFound, is passed
                    // through unchanged as this call's result.
                    result.Result = refreshResult.Result;
                }
            }
            else
            {
                result.Result = RestClient.CommunicationResultEnum.BadPassword;
            }
        }
        else
        {
            // The body is read before the status is mapped, so every error kind below can carry a
            // message.
            string json = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(json))
            {
                json = json.Trim();
                // A bare JSON string has every quote character stripped, so "\"Name taken\""
                // becomes Name taken; quotes inside the text are removed too.
                if (json.StartsWith('\"') && json.EndsWith('\"'))
                {
                    result.ErrorMessage = json.Replace("\"", "");
                }
                else if (json.StartsWith('{'))
                {
                    // An object is read as a problem-details body, and only its "detail" field is
                    // kept.
                    result.ErrorMessage = SafeGetProblemDetail(json);
                }
                else
                {
                    // Any other text, such as plain text or HTML, is kept whole as the message.
                    result.ErrorMessage = json;
                }
            }

            // Statuses not listed here, for example 500, leave Result at the caller's starting
            // value, FailedToConnect, even though ErrorMessage may be set.
            if (response.StatusCode == HttpStatusCode.Conflict)
            {
                result.Result = RestClient.CommunicationResultEnum.Conflict;
            }
            else if (response.StatusCode == ((HttpStatusCode)418))
            {
                result.Result = RestClient.CommunicationResultEnum.InvalidOldPassword;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                result.Result = RestClient.CommunicationResultEnum.NotFound;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                result.Result = RestClient.CommunicationResultEnum.BadRequest;
            }
            else if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                result.Result = RestClient.CommunicationResultEnum.Forbbiden;
            }
            else if (response.StatusCode == (HttpStatusCode)422)
            {
                result.Result = RestClient.CommunicationResultEnum.UnprocessableEntity;
            }
            else if (response.StatusCode == HttpStatusCode.PaymentRequired)
            {
                result.Result = RestClient.CommunicationResultEnum.PaymentRequired;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the "detail" string of a JSON object, or null when that key is missing or null. Any
    /// exception, whether from parsing, a null object or a non-string detail, is caught and also
    /// gives null.
    /// </summary>
    private static string? SafeGetProblemDetail(string json)
    {
        try
        {
            var problem = Support.Deserialize<JsonObject>(json);
            return problem["detail"]?.GetValue<string>();
        }
        catch
        {
            return null;
        }
    }

    public static async Task<RestClient.ApiResult<AuthenticationPacket>> UpdatePasswordAsync(ChangePasswordToken token)
    {
        return await PostAsync<AuthenticationPacket>(token, "AppUsers/UpdatePassword");
    }

    public static async Task<RestClient.ApiResult<NoData>> PostTask(Shared.Task task)
    {
        return await PostAsync<NoData>(task, "Tasks");
    }

    public static async Task<RestClient.ApiResult<NoData>> PostLeave(Leave leave)
    {
        return await PostAsync<NoData>(leave, "Leaves");
    }

    /// <summary>
    /// Sent without a Bearer header, and a 401 cannot trigger a refresh, so rejected credentials
    /// come back as BadPassword.
    /// </summary>
    public static async Task<RestClient.ApiResult<AuthenticationPacket>> LoginAsync(string userid, string password)
    {
        return await PostAsync<AuthenticationPacket>(new AuthorizationToken { UserId = userid, Password = password }, "AppUsers/Login", false);
    }

    /// <summary>
    /// Null data and no httpContent, so the request carries only headers, including the Bearer
    /// token.
    /// </summary>
    public static async Task<RestClient.ApiResult<NoData>> LogoutAsync()
    {
        return await PostAsync<NoData>(null, "AppUsers/Logout");
    }

    /// <summary>
    /// The old token is Base64Url-encoded so it can sit in the query string without escaping.
    /// withToken is false, so no Bearer header is sent and a 401 here is BadPassword with no
    /// refresh attempt.
    /// </summary>
    public static async Task<RestClient.ApiResult<AuthenticationPacket>> RequestAccessToken(string oldToken)
    {
        oldToken = Base64UrlEncoder.Encode(oldToken);
        return await GetAsync<AuthenticationPacket>("AppUsers/RequestAccessToken?accessToken=" + oldToken, false, null);
    }

    /// <summary>
    /// Sends the image as a multipart part named "file" with file name taken from the serial
    /// (serial 42 gives "42.jpg"). The task itself, serialized and passed through
    /// NativeCalls.GetPayload, goes in a "data" header. data is null, so PostAsync keeps the form
    /// as the body. Only the outcome code is returned.
    /// </summary>
    public static async Task<RestClient.CommunicationResultEnum> PostTaskImageAsync(TaskImageEx task)
    {
        var form = new MultipartFormDataContent();
        form.Add(new StreamContent(new MemoryStream(task.Image)), "file", task.Serial.ToString() + ".jpg");

        ApiResult<NoData> result = await PostAsync<NoData>(null, "Tasks/UploadTaskImage", true, form, httpClient =>
        {
            string js = Support.Serialize(task);
            js = Support.GetString(NativeCalls.GetPayload(Support.GetPointer(js)));
            httpClient.DefaultRequestHeaders.Add("data", js);
        });
        return result.Result;
    }

    /// <summary>
    /// Exchanges the stored token for a new one. On OK, it overwrites AuthToken, IsAdmin and Id in
    /// settings and saves them before returning; this must happen before HandleResponse retries,
    /// since the retry reads the token from settings. On failure, settings are left untouched.
    /// </summary>
    public static async Task<RestClient.ApiResult<AuthenticationPacket>> RefreshAuthTokenAsync()
    {
        var result = await RequestAccessToken(Properties.Settings.Default.AuthToken);
        if (result.Result == RestClient.CommunicationResultEnum.OK)
        {
            Properties.Settings.Default.AuthToken = result.Data.AccessToken;
            Properties.Settings.Default.IsAdmin = result.Data.IsAdmin;
            Properties.Settings.Default.Id = result.Data.Id;
            Properties.Settings.Default.Save();
        }

        return result;
    }

    /// <summary>
    /// Builds the query by appending "&amp;name=value" for each non-null filter to a "$Tasks"
    /// marker, then turns the first "&amp;" into "?". Example: userId 5 and work 1 give
    /// "$Tasks&amp;userId=5&amp;work=1", then "Tasks?userId=5&amp;work=1". With no filters,
    /// "$Tasks" becomes "Tasks".
    /// </summary>
    public static async Task<ApiResult<List<Shared.Task>>> GetTasksAsync(long? userId, int? taskType, DateTime? from, DateTime? to, long? projectId, byte? revisable, byte? work, byte? withdrawn)
    {
        string flt = "$Tasks";

        if (userId != null)
        {
            flt += $"&userId={userId.Value}";
        }

        if (taskType != null)
        {
            flt += $"&taskType={taskType.Value}";
        }

        if (from != null)
        {
            // Dates are sent as the tick count of the UTC value, so a local time is converted
            // before sending.
            flt += $"&from={from.Value.ToUniversalTime().Ticks}";
        }

        if (to != null)
        {
            flt += $"&to={to.Value.ToUniversalTime().Ticks}";
        }

        if (projectId != null)
        {
            flt += $"&projectId={projectId.Value}";
        }

        if (revisable != null)
        {
            flt += $"&revisable={revisable.Value}";
        }

        if (work != null)
        {
            flt += $"&work={work.Value}";
        }

        if (withdrawn != null)
        {
            flt += $"&withdrawn={withdrawn.Value}";
        }

        // Order matters: replacing "$Tasks&" first handles the case with filters, and the second
        // Replace only matches when none were added.
        flt = flt.Replace("$Tasks&", "Tasks?").Replace("$Tasks", "Tasks");

        return await GetAsync<List<Shared.Task>>(flt, true);
    }

    /// <summary>
    /// Same marker-and-replace scheme as GetTasksAsync. sfrom and sto are separate date bounds
    /// alongside from and to, each sent as UTC ticks.
    /// </summary>
    public static async Task<ApiResult<List<Leave>>> GetLeavesAsync(long? userId, int? taskType, DateTime? from, DateTime? to, DateTime? sfrom, DateTime? sto, byte? pending, byte? withdrawn)
    {
        string flt = "$Leaves";

        if (userId != null)
        {
            flt += $"&userId={userId.Value}";
        }

        if (taskType != null)
        {
            flt += $"&taskType={taskType.Value}";
        }

        if (from != null)
        {
            flt += $"&from={from.Value.ToUniversalTime().Ticks}";
        }

        if (to != null)
        {
            flt += $"&to={to.Value.ToUniversalTime().Ticks}";
        }

        if (sfrom != null)
        {
            flt += $"&sfrom={sfrom.Value.ToUniversalTime().Ticks}";
        }

        if (sto != null)
        {
            flt += $"&sto={sto.Value.ToUniversalTime().Ticks}";
        }

        if (pending != null)
        {
            flt += $"&pending={pending.Value}";
        }

        if (withdrawn != null)
        {
            flt += $"&withdrawn={withdrawn.Value}";
        }

        flt = flt.Replace("$Leaves&", "Leaves?").Replace("$Leaves", "Leaves");

        return await GetAsync<List<Leave>>(flt, true);
    }

    /// <summary>
    /// Same scheme as GetTasksAsync. The three group flags are always appended, so the query always
    /// has a "?" even when every filter is null; the defaults give
    /// "Stats?groupByName=0&amp;groupByProject=0&amp;groupByDepartment=0".
    /// </summary>
    public static async Task<ApiResult<List<StatResult>>> GetStatAsync(long? userId = null, long? projectId = null, long? departmentId = null, short? fromYear = null, byte? fromMonth = null, short? toYear = null, byte? toMonth = null, 
        byte groupByName = 0, byte groupByProject = 0, byte groupByDepartment = 0)
    {
        string flt = "$Stats";

        if (userId != null)
        {
            flt += $"&userId={userId.Value}";
        }

        if (projectId != null)
        {
            flt += $"&projectId={projectId.Value}";
        }

        if (departmentId != null)
        {
            flt += $"&departmentId={departmentId.Value}";
        }

        if (fromYear != null)
        {
            flt += $"&fromYear={fromYear.Value}";
        }

        if (fromMonth != null)
        {
            flt += $"&fromMonth={fromMonth.Value}";
        }

        if (toYear != null)
        {
            flt += $"&toYear={toYear.Value}";
        }

        if (toMonth != null)
        {
            flt += $"&toMonth={toMonth.Value}";
        }

        flt += $"&groupByName={groupByName}";
        flt += $"&groupByProject={groupByProject}";
        flt += $"&groupByDepartment={groupByDepartment}";

        flt = flt.Replace("$Stats&", "Stats?").Replace("$Stats", "Stats");

        return await GetAsync<List<StatResult>>(flt, true);
    }

    public static async Task<ApiResult<List<PublicHoliday>>> GetHolidaysAsync(int year, bool showRevoked = false)
    {
        // showRevoked is sent as 1 or 0; year is always present.
        return await GetAsync<List<PublicHoliday>>($"Leaves/GetHolidays?year={year}&showRevoked={(showRevoked ? 1 : 0)}", true);
    }

    public static async Task<ApiResult<List<User>>> GetUsersAsync(int? idDepartment = null, bool showDisabled = false)
    {
        // The separator for showDisabled depends on whether idDepartment already opened the query.
        // Department 3 with disabled users gives "AppUsers?idDepartment=3&showDisabled=1"; no
        // department gives "AppUsers?showDisabled=1". When showDisabled is false, no flag is sent.
        return await GetAsync<List<User>>("AppUsers" + (idDepartment == null ? "" : "?idDepartment=" + idDepartment) + (showDisabled ? (idDepartment == null ? "?showDisabled=1" : "&showDisabled=1") : ""), true);
    }

    public static async Task<ApiResult<List<UserExtended>>> GetUserExtendedListByDepartment(int idDepartment, bool showDisabled=false)
    {
        return await GetAsync<List<UserExtended>>($"AppUsers/GetUserExtendedListByDepartment?idDepartment={idDepartment}" + (showDisabled ? "&showDisabled=1" : ""), true);
    }

    public static async Task<ApiResult<List<User>>> GetUsersByNameAsync(string name, bool showDisabled=false)
    {
        return await GetAsync<List<User>>("AppUsers/GetByName?name=" + name + (showDisabled ? "&showDisabled=1" : ""), true);
    }

    public static async Task<ApiResult<LongId>> AddUserAsync(UserExtended data)
    {
        return await PostAsync<LongId>(data, "AppUsers");
    }

    public static async Task<ApiResult<NoData>> UpdateUserAsync(UserExtended data)
    {
        return await PostAsync<NoData>(data, "AppUsers/Update");
    }

    public static async Task<ApiResult<List<Project>>> GetProjectsAsync()
    {
        // Sent without a token, so a 401 becomes BadPassword with no refresh. The same holds for
        // the project list, department and work environment calls below.
        return await GetAsync<List<Project>>("Projects", false);
    }

    public static async Task<ApiResult<List<ProjectExtended>>> GetProjectExtendedListAsync(bool onlyEnabled)
    {
        return await GetAsync<List<ProjectExtended>>("Projects/GetProjectExtendedList?onlyEnabled=" + (onlyEnabled ? "1" : "0"), false);
    }

    public static async Task<ApiResult<List<Department>>> GetDepartmentsAsync()
    {
        return await GetAsync<List<Department>>("Departments", false);
    }

    public static async Task<ApiResult<WorkEnvironment>> GetWorkEnvironmentAsync()
    {
        return await GetAsync<WorkEnvironment>("Settings/GetWorkEnv", false);
    }

    public static async Task<ApiResult<NoData>> SetCheckInTime(TimeOnly data)
    {
        // The value alone is JSON-serialized by PostAsync as the whole body, not wrapped in an
        // object; the other Set calls below work the same way.
        return await PostAsync<NoData>(data, "Settings/SetCheckInTime");
    }

    public static async Task<ApiResult<NoData>> SetWeekEndDays(IList<DayOfWeek> data)
    {
        return await PostAsync<NoData>(data, "Settings/SetWeekEndDays");
    }

    public static async Task<ApiResult<NoData>> SetMaxShortLeaveSeconds(int data)
    {
        return await PostAsync<NoData>(data, "Settings/SetMaxShortLeaveSeconds");
    }

    public static async Task<ApiResult<NoData>> SetWorkingSecondsPerDay(int data)
    {
        return await PostAsync<NoData>(data, "Settings/SetWorkingSecondsPerDay");
    }

    public static async Task<ApiResult<NoData>> SetIsTimeBoxingEnabled(bool data)
    {
        return await PostAsync<NoData>(data, "Settings/SetIsTimeBoxingEnabled");
    }

    public static async Task<ApiResult<List<Skill>>> GetSkillsAsync(bool isTransfer, long? id_Project = null)
    {
        // Unlike most flags in this class, isTransfer is sent as the words true or false rather
        // than 1 or 0.
        string flt1 = isTransfer ? "true" : "false";
        string flt2 = "";
        if (id_Project != null)
        {
            flt2 = "&id_Project=" + id_Project.Value;
        }

        return await GetAsync<List<Skill>>($"Skills?isTransfer={flt1}{flt2}", true);
    }

    public static async Task<ApiResult<List<SkillExtended>>> GetUserSkillsAsync(long userId, bool? isTransfer = null)
    {
        // isTransfer is added only when given; null leaves userId as the only query parameter.
        string flt = "";
        if (isTransfer != null)
        {
            flt = "&isTransfer=" + (isTransfer.Value ? "true" : "false");
        }

        return await GetAsync<List<SkillExtended>>($"Skills/GetUserSkills?userId={userId}{flt}", true);
    }

    public static async Task<ApiResult<LongId>> AddSkillAsync(SkillExtended data)
    {
        return await PostAsync<LongId>(data, "Skills");
    }

    public static async Task<ApiResult<NoData>> UpdateSkillAsync(SkillExtended data)
    {
        return await PostAsync<NoData>(data, "Skills/Update");
    }

    public static async Task<ApiResult<NoData>> DeleteSkillAsync(long id)
    {
        // The id alone is serialized as the body.
        return await PostAsync<NoData>(data: id, "Skills/Delete");
    }

    public static async Task<ApiResult<long>> GetDurationLeftAsync(long type, long idProject, long idSkill = 0)
    {
        // idSkill is always sent, as 0 when not given.
        return await GetAsync<long>($"Tasks/GetDurationLeft?type={type}&idSkill={idSkill}&idProject={idProject}", true);
    }

    public static async Task<ApiResult<NoData>> ApproveLeaveAsync(long[] ids)
    {
        return await PostAsync<NoData>(ids, "Leaves/Approve");
    }

    public static async Task<ApiResult<NoData>> RejectLeaveAsync(long[] ids)
    {
        return await PostAsync<NoData>(ids, "Leaves/Reject");
    }

    /// <summary>
    /// Duration is set only on approval; RejectTaskAsync sends the same type with Duration left at
    /// its default.
    /// </summary>
    public static async Task<ApiResult<NoData>> ApproveTaskAsync(long[] ids, long? duration = null)
    {
        return await PostAsync<NoData>(new ApproveRejectTaskData() { Ids = ids, Duration = duration }, "Tasks/Approve");
    }

    public static async Task<ApiResult<NoData>> RejectTaskAsync(long[] ids)
    {
        return await PostAsync<NoData>(new ApproveRejectTaskData() { Ids = ids }, "Tasks/Reject");
    }

    public static async Task<ApiResult<NoData>> WithdrawTaskAsync(Guid id, DateTimeOffset start)
    {
        return await PostAsync<NoData>(new WithdrawTaskData() { TaskGuid = id, Start = start }, "Tasks/Withdraw");
    }

    public static async Task<ApiResult<NoData>> WithdrawLeaveAsync(long id)
    {
        return await PostAsync<NoData>(new WithdrawLeaveData() { Id = id }, "Leaves/Withdraw");
    }

    public static async Task<ApiResult<NoData>> RevokeTaskAsync(long id)
    {
        return await PostAsync<NoData>(new RevokeTaskData() { Id = id }, "Tasks/Revoke");
    }

    public static async Task<ApiResult<NoData>> RevokeLeaveAsync(long id)
    {
        return await PostAsync<NoData>(new RevokeLeaveData() { Id = id }, "Leaves/Revoke");
    }

    public static async Task<ApiResult<IntId>> AddDepartmentAsync(Department data)
    {
        return await PostAsync<IntId>(data, "Departments/Add");
    }

    public static async Task<ApiResult<NoData>> UpdateDepartmentAsync(Department data)
    {
        return await PostAsync<NoData>(data, "Departments/Update");
    }

    public static async Task<ApiResult<NoData>> DeleteDepartmentAsync(int data)
    {
        return await PostAsync<NoData>(data, "Departments/Delete");
    }

    public static async Task<ApiResult<NoData>> DeleteUserAsync(long data)
    {
        return await PostAsync<NoData>(data, "AppUsers/Delete");
    }

    public static async Task<ApiResult<LongId>> AddProjectAsync(Project data)
    {
        return await PostAsync<LongId>(data, "Projects");
    }

    public static async Task<ApiResult<NoData>> UpdateProjectAsync(Project data)
    {
        return await PostAsync<NoData>(data, "Projects/Update");
    }

    public static async Task<ApiResult<NoData>> DeleteProjectAsync(long data)
    {
        return await PostAsync<NoData>(data, "Projects/Delete");
    }

    public static async Task<ApiResult<LongId>> AddHolidayAsync(PublicHoliday data)
    {
        return await PostAsync<LongId>(data, "Leaves/AddHoliday");
    }

    public static async Task<ApiResult<NoData>> CopyHolidayAsync(int sourceYear, int targetYear)
    {
        return await PostAsync<NoData>(new CopyHolidaysData() { SourceYear = sourceYear, TargetYear = targetYear }, "Leaves/CopyHolidays");
    }

    public static async Task<ApiResult<NoData>> CopySelectedHolidayAsync(int targetYear, List<PublicHoliday> holidays)
    {
        return await PostAsync<NoData>(new CopySelectedHolidaysData() { TargetYear = targetYear, SelectedHolidays = holidays }, "Leaves/CopySelectedHolidays");
    }

    /// <summary>
    /// withToken is true and serverUrl overrides the stored address. A retry after a 401 refresh
    /// still targets serverUrl, but the refresh itself goes through RequestAccessToken to the
    /// stored ServerURL.
    /// </summary>
    public static async Task<ApiResult<bool>> IsRunningInContainerAsync(string serverUrl)
    {
        return await GetAsync<bool>("Setup/IsRunningInContainer", true, null, serverUrl);
    }

    public static async Task<ApiResult<NoData>> InitSystemAsync(SetupData data, string serverUrl)
    {
        // Targets the given address, a retry after a token refresh too.
        return await PostAsync<NoData>(data, "Setup/InitSystem", true, null, null, serverUrl);
    }

    public static async Task<ApiResult<GetLicenseResult>> GetLicenseAsync()
    {
        return await GetAsync<GetLicenseResult>("Licenses/GetLicense");
    }

    public static async Task<ApiResult<ActivateResult>> ActivateAsync(string licenseKey)
    {
        // Because the key is a string, PostAsync skips Support.Serialize for it and sends it after
        // NativeCalls.GetPayload.
        return await PostAsync<ActivateResult>(licenseKey, "Licenses/Activate");
    }

    public static async Task<ApiResult<NoData>> DeactivateAsync()
    {
        // Null data, so the request carries no body, only the Bearer header.
        return await PostAsync<NoData>(null, "Licenses/Deactivate");
    }
}
