/*
 * Groups the special-order types: the empty OficinaPedidoEspecialModel, the key fields of a print
 * request, and InfoRevenda, the header that ImprimeOficinaPedidoEspecialRequest inherits.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OficinaPedidoEspecialModel
    {
        public OficinaPedidoEspecialModel()
        {
        }
    }

    public class ImprimirPedidoEspecialRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Contato is an int here, but a long in DadosClienteAtendimentoModel and
        /// CancelarContatoModel.
        /// </summary>
        public int Contato { get; set; }
    }

    public class InfoRevenda
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime Data { get; set; }
    }
}
