/*
 * Copies all controllers of the application model into the static ControllersSystem list,
 * replacing any earlier list; the list is null until Apply runs.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using System.Collections.Generic;

namespace MelveLin.Conventions
{
    public class ObtemAPISwagger : IApplicationModelConvention
    {

        public static List<ControllerModel> ControllersSystem;

        public void Apply(ApplicationModel application)
        {
            ControllersSystem = new List<ControllerModel>();
            ControllersSystem.AddRange(application.Controllers);
        }
    }
}
