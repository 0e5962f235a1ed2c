/*
 * Role names; nameof(Role.Admin) supplies the controller's required role string.
 */
using System.ComponentModel.DataAnnotations;

namespace TrackerDeFavorisApi.Models;

public enum Role
{
    User,
    Admin
}
