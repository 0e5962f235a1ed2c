/*
 * Renders a Bootstrap grid with one FilmCard child per film in Films, and passes the shared Action
 * string to every card. A refresh request from any card goes through RequestUpdate to this
 * component's own OnRefreshRequested, so the parent that owns the list hears of it.
 */
using FavTracker.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FavTracker.Components.Shared
{
    public class FilmCards : ComponentBase
    {
        [Parameter]
        public EventCallback OnRefreshRequested { get; set; }
        [Parameter]
        public required string Action { get; set; }
        [Parameter]
        public required List<Film> Films { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row row-cols-1 row-cols-md-3 g-4");
            // An empty Films list renders only the empty row div; sequence numbers 2 to 7 repeat
            // on each pass, as the renderer expects for one source position.
            foreach (Film film in Films)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col-md-auto");
                builder.OpenComponent<FilmCard>(4);
                builder.AddComponentParameter(5, "Model", film);
                builder.AddComponentParameter(6, "Action", Action);
                // Binding to this makes RequestUpdate run on this component, which also re-renders
                // after the call.
                builder.AddComponentParameter(7, "OnRefreshRequested", EventCallback.Factory.Create(this, RequestUpdate));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task RequestUpdate()
        {
            // If no parent callback was set, the default EventCallback finishes without doing
            // anything.
            await OnRefreshRequested.InvokeAsync(null);
        }
    }
}
