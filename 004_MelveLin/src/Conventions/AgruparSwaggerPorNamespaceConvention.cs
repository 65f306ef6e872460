/*
 * Sets the API Explorer group name, which Swagger uses to split documents, from a controller's
 * namespace when the controller has none. If the second namespace segment is "Controllers", each
 * action without a group gets the value AssemblyUtils.VerificaSubModulos returns for the full
 * namespace. Otherwise the segment itself becomes the controller's group.
 */
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using System;

namespace MelveLin.Conventions
{
    /// <summary>
    /// Convenção para organizar as APIs do Swagger por Namespace
    /// </summary>
    public class AgruparSwaggerPorNamespaceConvention : IControllerModelConvention
    {

        public void Apply(ControllerModel controller)
        {
            if (string.IsNullOrWhiteSpace(controller.ApiExplorer.GroupName))
            {
                string controllerNamespace = controller.ControllerType.Namespace;
                string nameSpace = "";

                // The namespace needs at least two dot-separated segments; with none, indexing [1]
                // throws.
                var nomeSubPasta = controllerNamespace.Split('.')[1];

                if (nomeSubPasta == "Controllers")
                {
                    foreach (var action in controller.Actions)
                    {
                        if (string.IsNullOrWhiteSpace(action.ApiExplorer.GroupName))
                        {
                            nameSpace = AssemblyUtils.VerificaSubModulos(controllerNamespace);
                            action.ApiExplorer.GroupName = nameSpace;
                        }
                    }
                }
                else
                {
                    // Otherwise the second segment is the group, e.g. "MelveLin.Vendas.X" gives
                    // "Vendas".
                    nameSpace = controllerNamespace.Split('.')[1];
                    controller.ApiExplorer.GroupName = nameSpace;
                }

            }
        }

    }
}
