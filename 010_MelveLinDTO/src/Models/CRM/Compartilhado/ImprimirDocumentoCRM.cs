/*
 * Holds two print request shapes and the response for one of them, with no validation.
 * ImprimirNegociacaoRequest takes Contato as long but Cliente as int.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ImprimirPropostaCompraVeiculoRequest
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public int Proposta { get; set; }
        
        public int Usuario { get; set; }
    }
    
    public class ImprimirPropostaCompraVeiculoResponse
    {
        /// <summary>
        /// File holds the raw document bytes and is null until assigned, with Header as separate
        /// text.
        /// </summary>
        public byte[] File { get; set; }
        
        public string Header { get; set; }
    }

    public class ImprimirNegociacaoRequest
    {
        public int Sequencia { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public int Cliente { get; set; }
        
        public int UsuarioAplicacao { get; set; }
    }
}
