/*
 * Drives the user endpoints over HTTP: registration, login, admin listings, lookup by id or name,
 * search, update and delete. Each test signs in under its own pseudo, so tests sharing the "api"
 * fixture do not step on each other. The expected status codes separate a missing token (401) from
 * a user token on an admin route (403).
 */
using System.Net;
using System.Net.Http.Json;
using TrackerDeFavorisApi.Models;

namespace TrackerDeFavorisApi.Tests;

[Collection("api")]
public class UserEndpointTests(ApiFixture api)
{
    [Fact]
    public async Task Register_creates_an_ordinary_user_and_refuses_a_taken_pseudo()
    {
        HttpClient client = api.Client();
        HttpResponseMessage first = await client.PostAsJsonAsync("api/User/register", new UserInfo("claire", "secret123"));
        // The second registration reuses the pseudo with another password, and only its lack of
        // success is checked, not a particular code.
        HttpResponseMessage again = await client.PostAsJsonAsync("api/User/register", new UserInfo("claire", "autre123"));

        Assert.Equal(HttpStatusCode.OK, first.StatusCode);
        // A newly registered account must get Role.User.
        Assert.Equal(Role.User, (await first.Content.ReadFromJsonAsync<UserDto>())!.Role);
        Assert.False(again.IsSuccessStatusCode);
    }

    [Fact]
    public async Task Login_gives_a_token_the_api_accepts_and_refuses_a_wrong_password_or_pseudo()
    {
        await api.SignedIn("denis");
        HttpClient client = api.Client();
        // The login uses "motdepasse", so the test relies on SignedIn having registered "denis"
        // with that password.
        SessionDto uj = (await (await client.PostAsJsonAsync("api/User/login", new UserInfo("denis", "motdepasse"))).Content.ReadFromJsonAsync<SessionDto>())!;

        // The token from login must be accepted on a protected route.
        Assert.Equal(HttpStatusCode.OK, (await api.Client(uj.Token).GetAsync("api/User/find/denis")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("api/User/login", new UserInfo("denis", "mauvais"))).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("api/User/login", new UserInfo("personne", "motdepasse"))).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/User/find/denis")).StatusCode);
    }

    [Fact]
    public async Task Admin_lists_the_users_without_passwords_and_a_user_token_is_refused()
    {
        (_, string admin) = await api.SignedIn("emile", admin: true);
        (_, string user) = await api.SignedIn("fanny");

        string list = await api.Client(admin).GetStringAsync("api/User");

        // The quotes make the check match the pseudo as a whole JSON string, not as part of
        // another name.
        Assert.Contains("\"fanny\"", list);
        // The case-insensitive check also catches keys such as "Password" or "passwordHash".
        Assert.DoesNotContain("password", list, StringComparison.OrdinalIgnoreCase);
        // A user token is authenticated but lacks the admin role, so the answer is 403, not 401.
        Assert.Equal(HttpStatusCode.Forbidden, (await api.Client(user).GetAsync("api/User")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await api.Client(user).GetAsync("api/User/admin")).StatusCode);
    }

    [Fact]
    public async Task Admin_list_of_admins_answers()
    {
        (_, string admin) = await api.SignedIn("gaston", admin: true);

        // The list is compared exactly and in order, and "gaston", who was just signed in as an
        // admin, is not expected in it.
        Assert.Equal(["john", "larry", "jude"], await api.Client(admin).GetFromJsonAsync<string[]>("api/User/admin"));
    }

    [Fact]
    public async Task Gets_a_user_by_id_and_an_unknown_id_is_not_found()
    {
        (_, string admin) = await api.SignedIn("hugo", admin: true);
        (int id, _) = await api.SignedIn("ines");

        string found = await api.Client(admin).GetStringAsync($"api/User/{id}");

        Assert.Contains("\"ines\"", found);
        Assert.DoesNotContain("password", found);
        // The id 999999 is assumed to be unused, so the lookup must answer 404.
        Assert.Equal(HttpStatusCode.NotFound, (await api.Client(admin).GetAsync("api/User/999999")).StatusCode);
    }

    [Fact]
    public async Task Finds_a_user_by_name_and_searches_by_part_of_a_name()
    {
        (_, string token) = await api.SignedIn("jacqueline");
        // A second user is created so that the search has two matches.
        await api.SignedIn("jacques");

        UserDto found = (await api.Client(token).GetFromJsonAsync<UserDto>("api/User/find/jacques"))!;
        // "acque" sits inside both pseudos, so this checks a search on part of a name, not only a
        // prefix.
        UserDto[] search = (await api.Client(token).GetFromJsonAsync<UserDto[]>("api/User/search/acque"))!;

        Assert.Equal("jacques", found.Pseudo);
        // Order() sorts the pseudos, so the response order does not matter.
        Assert.Equal(["jacqueline", "jacques"], search.Select(u => u.Pseudo).Order());
    }

    [Fact]
    public async Task Update_changes_pseudo_password_and_role()
    {
        (_, string admin) = await api.SignedIn("karim", admin: true);
        (int id, _) = await api.SignedIn("lea");

        // The PUT response is not checked; the read below and the login confirm the change.
        await api.Client(admin).PutAsJsonAsync($"api/User/{id}", new UserUpdate("leane", "nouveau123", Role.Admin));
        UserDto read = (await api.Client(admin).GetFromJsonAsync<UserDto>($"api/User/{id}"))!;

        Assert.Equal(("leane", Role.Admin), (read.Pseudo, read.Role));
        // Logging in with the new pseudo and password shows that both were stored.
        Assert.True((await api.Client().PostAsJsonAsync("api/User/login", new UserInfo("leane", "nouveau123"))).IsSuccessStatusCode);
    }

    [Fact]
    public async Task Delete_removes_the_user_and_a_second_delete_is_not_found()
    {
        (_, string admin) = await api.SignedIn("marc", admin: true);
        (int id, _) = await api.SignedIn("nina");

        Assert.Equal(HttpStatusCode.OK, (await api.Client(admin).DeleteAsync($"api/User/{id}")).StatusCode);
        // The user is already gone, so the second delete must answer 404.
        Assert.Equal(HttpStatusCode.NotFound, (await api.Client(admin).DeleteAsync($"api/User/{id}")).StatusCode);
    }
}
