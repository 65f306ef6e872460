using MelveLin.DTO.Models.Configuracao.Cadastro;

namespace MelveLin.DTO.Requests.Configuracao.Cadastro
{
    /// <summary>
    /// Dados dos parâmetros da Requisição da Tela de Configuração do Cadastro de Cheque CMC7
    /// </summary>
    public class ConfiguracaoCheques_CMC7Request : ConfiguracaoCheques_CMC7Models
    {
        /// <summary>
        /// Nro do Banco Modificado
        /// </summary>
        public int Nro_Banco_Alterado { get; set; }
    }
}
