/*
 * Shapes for exporting orders: the request names a company and branch, and each reply order
 * carries a code, group, company, user, date and items.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiPedidoExportarResponse
    {
        public string CodigoPedido { get; set; }
        public int CodigoGrupoEmpresa { get; set; }
        public int CodigoEmpresa { get; set; }
        public string Usuario { get; set; }
        public int CodigoUsuario { get; set; }
        /// <summary>
        /// Not nullable, so a missing date reads as DateTime.MinValue.
        /// </summary>
        public DateTime Data { get; set; }
        /// <summary>
        /// Each item pairs a manufacturer and SKU with a quantity and value; the property is null
        /// when the reply has no items key.
        /// </summary>
        public IEnumerable<PlrApiPedidoItemExportarResponse> Items { get; set; }

    }

    public class PlrApiPedidoItemExportarResponse
    {
        public int CodigoFabricante { get; set; }
        public string Sku { get; set; }
        public int Quantidade { get; set; }
        public decimal Valor { get; set; }
    }

    public class PlrApiExportarPedidosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

}
