/*
 * Flat row for one IdGarantia: its Empresa, Revenda and NroOs, the RR numbers, type and
 * maintenance codes with texts, and the RR situation. It also carries client, vehicle and request
 * data. Most strings are non-nullable without initializers, so a new instance holds null in them
 * until a mapper or caller fills them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaResult
	{
        #region Propriedades de Tabela - SCA_DADOS_GARANTIA_OS e SOLIC_SERVICOS
        public long IdGarantia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string NroRr { get; set; }
        public string NroRrOrigem { get; set; }
        public string NroGarantia { get; set; }
        public char? Desmembramento { get; set; }
        public DateTime? DtaOcorrencia { get; set; }
        public string TelefoneCliente { get; set; }
        public char? EnvioGarantiaFabrica { get; set; }
        public string CodTipoGarantia { get; set; }
        /// <summary>
        /// IdTipoGarantia is text here, while ScaDadosGarantiaAutomaticaResult and
        /// ScaDadosGarantiaProdutosPecasServicoResult hold it as an int, so moving it between them
        /// needs a conversion.
        /// </summary>
        public string IdTipoGarantia { get; set; }
        public string CodManutencao { get; set; }
        public string DesManutencao { get; set; }
        public string CodSituacaoRr { get; set; }
        public string DesSituacaoRr { get; set; }
        public string CgcCpf {get; set;}
        public string NomeCliente { get; set; }
        public string Marca { get; set; }
        public string CodigoModelo { get; set; }
        public string DescricaoModelo { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string ScaniaAssistance { get; set; }
        public int Kilometragem { get; set; }
        /// <summary>
        /// Reconsideracao is a string here but char? in ScaDadosGarantiaValidacaoResult.
        /// OrigemCriacao is a plain char that reads '\0' when unset.
        /// </summary>
        public string Reconsideracao { get; set; }
        public char OrigemCriacao { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        #endregion
    }
}
