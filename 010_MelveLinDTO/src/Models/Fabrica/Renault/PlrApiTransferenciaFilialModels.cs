/*
 * Branch-transfer shapes: the request names a company, branch and user, and the reply holds a
 * group, user, optional date and items, each moving a quantity of one SKU from an origin branch to
 * a destination branch.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiTransferenciaFiliaisRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    public class PlrApiTransferenciaFilialResponse
    {
        public int CodigoGrupoEmpresa { get; set; }
        public int CodigoUsuario { get; set; }
        /// <summary>
        /// Null when the reply has no date.
        /// </summary>
        public Nullable<DateTime> Data { get; set; }
        public IEnumerable<PlrApiTransferenciaFilialItemResponse> Itens { get; set; }
    }

    public class PlrApiTransferenciaFilialItemResponse
    {
        public int CodigoRevendaOrigem { get; set; }
        public int CodigoRevendaDestino { get; set; }
        public int CodigoFabricante { get; set; }
        public string Sku { get; set; }
        public int Quantidade { get; set; }
    }
}
