/*
 * Admin-only page that shows the user list: on init it asks the auth provider whether someone is
 * logged in, and only then, with a user/JWT pair, fetches the list through the user service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FavTracker.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using FavTracker.Services;

namespace FavTracker.Components.Pages;

[Authorize(Roles = "Admin")]

public partial class Users : ComponentBase
{
    [Inject] private UserService userService { get; set; } = null!;
    [Inject] private AuthenticationStateProvider authProvider { get; set; } = null!;
    public required List<User> users = new List<User>();
    bool _isLogged = false; //Lorsque vrai, l'utilisateur est connecté
    protected override async Task OnInitializedAsync()
    {
        await this.Update();
    }

    /// <summary>
    /// Mise à jour de la liste des utilisteurs
    /// </summary>
    public async Task Update()
    {
        // The direct cast throws InvalidCastException if the injected provider is not an
        // AuthProvider.
        this._isLogged = await ((AuthProvider)this.authProvider).IsConnected();
        if (this._isLogged)
        {
            UserAndJwt? userAndJwt = await ((AuthProvider)authProvider).GetUserAndJwt();
            if (userAndJwt != null)
            {
                // If not logged in or no JWT, the previous list (initially empty) is kept.
                users = await userService.UserList(userAndJwt);
            }
        }
        StateHasChanged();
    }
    
}
