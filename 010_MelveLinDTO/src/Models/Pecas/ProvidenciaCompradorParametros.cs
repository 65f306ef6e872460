/*
 * CancelarParametros and ComprarParametros each identify one ProvidenciaComprador row by Empresa,
 * Revenda, Contato, ItemEstoque and Contador. Cancelar adds user, reason, OS and quantity data.
 * Comprar adds status, quantity, OrdemCompra and a prompt text. Neither class has validation
 * attributes.
 */
#nullable enable
namespace MelveLin.DTO.Models.Pecas
{
    public class CancelarParametros
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int ItemEstoque { get; set; }
        public string? ItemEstoquePub { get; set; }
        public int Contador { get; set; }
        public int Usuario { get; set; }
        public int? UsuarioSolicitante { get; set; }
        /// <summary>
        /// ObrigaMotivo is a plain flag here; nothing in this class ties it to Motivo or DesMotivo.
        /// </summary>
        public bool ObrigaMotivo { get; set; }
        public int Motivo { get; set; }
        public string? DesMotivo { get; set; }
        public int? NroOS { get; set; }
        public string? DesItemEstoque { get; set; }
        public int Departamento { get; set; }
        public int Quantidade { get; set; }
    }

    public class ComprarParametros
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Contador { get; set; }
        public int ItemEstoque { get; set; }
        public int StatusProvidencia { get; set; }
        public int Quantidade { get; set; }
        public int OrdemCompra { get; set; }
        public string? PerguntaIncluirOrdemCompraContato { get; set; }
    }
}
