/*
 * Builds the sorted list of module names from the controller types in the running assembly, then
 * adds a fixed set of extra names. ObterModulos reads each controller's dotted full name. When the
 * second segment is "Controllers", the name comes from VerificaSubModulos, which uses
 * ObterSubModulos to check whether the fourth segment is a sub-module folder. Otherwise the second
 * segment itself is the module.
 */
using MelveLin.Geral;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MelveLin.Utils
{
    public static class AssemblyUtils
    {
        public static List<string> ObterModulos()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            List<string> listaModulos = new List<string>();

            assembly.GetTypes()
                    .Where(type => typeof(ControllerBase).IsAssignableFrom(type))
                    .ToList()
                    .ForEach(c =>
                    {
                        string modulo = "";

                        // Assumes every controller's full name has at least two segments; a type
                        // outside any namespace would make the [1] index throw.
                        if (c.FullName.Split('.')[1] == "Controllers")
                        {
                            // Example: "X.Controllers.Oficina.Agenda.AgendaController" gives
                            // "Oficina.Agenda", while "X.Controllers.Oficina.OficinaController"
                            // gives "Oficina".
                            modulo = VerificaSubModulos(c.FullName);
                        }
                        else
                        {
                            modulo = c.FullName.Split('.')[1];
                        }

                        // Several controllers in one module produce the same name, so each name is
                        // kept only once.
                        if (!listaModulos.Contains(modulo))
                        {
                            listaModulos.Add(modulo);
                        }
                    });
            // The extra names are appended after the duplicate check, so an extra equal to a
            // scanned module appears twice; Sort then orders everything with the default string
            // comparer.
            listaModulos.AddRange(ObterDocumentosExtras());
            listaModulos.Sort();

            return listaModulos;
        }

        public static List<string> ObterDocumentosExtras()
        {
            return new List<string>()
            {
                    "Catalogo.Seguranca",
                    "Configuracao.Usuario",
                    "Catalogo.E-Commerce.E-Commerce",
                    "Catalogo.E-Commerce.E-CommercePremium",
                    "Catalogo.Oficina.AgendamentoPremium",
                    "Catalogo.Oficina.Oficina",
                    "Catalogo.Oficina.OficinaPremium",
                    "Catalogo.OutrasApis.Faturamento",
                    "Catalogo.OutrasApis.Financeiro",
                    "Catalogo.Pecas.Balcao",
                    "Catalogo.Pecas.BalcaoPremium",
                    "Catalogo.Pecas.BalcaoPremiumPlus",
                    "Catalogo.Veiculos.CRM",
                    "Catalogo.Veiculos.GestaoShowRoom",
                    "Catalogo.Veiculos.GestaoShowRoomPremium",
                    "Catalogo.Veiculos.LeadsVeiculos",
                    "CentralTelefonica"
            };
        }

        public static string VerificaSubModulos(string FullName)
        {

            // With exactly three segments, as in "X.Controllers.FooController", ObterSubModulos
            // returns nothing and the controller's own name becomes the module.
            if (FullName.Split('.').Length > 2)
            {
                var listaSubModulos = ObterSubModulos(FullName, FullName.Split('.')[2]);

                foreach (var contemSubModulo in listaSubModulos)
                {
                    if (FullName.Split('.').Count() > 3 && FullName.Split('.', 4)[3].Contains(contemSubModulo))
                    {
                        return FullName.Split('.')[2] + "." + contemSubModulo;
                    }
                }

                return FullName.Split('.')[2];
            }

            return "";
        }

        public static List<string> ObterSubModulos(string fullName, string modulo)
        {
            List<string> subModulo = new List<string>();

            // The fourth segment counts as a sub-module only when it is a folder, meaning it does
            // not contain "Controller"; the list therefore holds zero or one entry.
            if (fullName.Split('.').Count() > 3 && !fullName.Split('.')[3].Contains("Controller"))
            {
                subModulo.Add(fullName.Split('.')[3]);
            }

            return subModulo;
        }
    }
}
