/*
 * A flat record with no behavior that carries one row of contact data: identifiers, client and
 * vehicle text, several optional dates and counts, and a block of pending-part fields. Nearly
 * every value-type property is nullable, so absent data reads as null rather than 0 or
 * DateTime.MinValue. Only CodigoEmpresa and CodigoRevenda are plain ints, and they default to 0
 * when unset.
 */
using System;

namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{
    public class ConsultarContatosResponse
    {
        public int CodigoEmpresa { get; set; }
        public string DescricaoContato { get; set; }
        public int? CodigoCliente { get; set; }
        public DateTime? DataContato { get; set; }
        public int CodigoRevenda { get; set; }
        public string Placa { get; set; }
        public string TipoPeriodicidade { get; set; }
        /// <summary>
        /// Area code and number are separate nullable ints, while TelefoneCliente and
        /// CelularCliente are strings. As ints, a leading zero is lost and nothing above
        /// 2,147,483,647 fits.
        /// </summary>
        public int? DDDContato { get; set; }
        public int? TelefoneContato { get; set; }
        public string CodigoAtencaoVendedor { get; set; }
        public DateTime? DataProximoContato { get; set; }
        public DateTime? DataHoraMedicaoHodometro { get; set; }
        public string CodigoEmpresaOrigem { get; set; }
        public int? CodigoFormaContato { get; set; }
        public string DescricaoServicoRevisao { get; set; }
        public string NomeLoginUsuario { get; set; }
        public string Chassi { get; set; }
        public int? NumeroDiasLembrar { get; set; }
        public string Situacao { get; set; }
        public string NomeCliente { get; set; }
        public string EmailTrabalho { get; set; }
        public string EmailPessoal { get; set; }
        public string TelefoneCliente { get; set; }
        public string CelularCliente { get; set; }
        public string DescricaoModelo { get; set; }
        public string AnoFabricacaoModelo { get; set; }
        public string Frotista { get; set; }
        public string Campanha { get; set; }
        public string Procon { get; set; }
        public DateTime? PrimeiraDataAgendamento { get; set; }
        public string StatusDataContato { get; set; }
        public int? Providencias { get; set; }
        public string DescricaoFamiliaVeiculo { get; set; }
        public DateTime? DataRealizacaoUltimoServico { get; set; }
        public string CodigoLeadContato { get; set; }
        public int? CodigoTipoRevisaoServico { get; set; }
        public DateTime? DataSugerida { get; set; }
        /// <summary>
        /// QuantidadePecaPendente and the three dates after it are all nullable, so a row without a
        /// pending part can leave the whole group null instead of holding zeros or MinValue dates.
        /// </summary>
        public int? QuantidadePecaPendente { get; set; }
        public DateTime? DataInclusaoPecaPendente { get; set; }
        public DateTime? DataUltimaAlteracaoPecaPendente { get; set; }
        public DateTime? DataConclusaoPecaPendente { get; set; }
        public string ObservacaoPecaPendente { get; set; }
        public string StatusProvidencia { get; set; }
        public string DescricaoProduto { get; set; }
        public string DescricaoPecaEstoque { get; set; }

    }
}
