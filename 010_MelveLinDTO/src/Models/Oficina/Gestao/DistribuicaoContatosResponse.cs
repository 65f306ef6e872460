/*
 * One row of a distribution listing, combining vehicle, client contact and address, scheduling and
 * mileage fields. A list of these rows is what EncaminharContatoRequest.Contatos carries.
 * Kilometragem, the contact codes, DataSugerida, TipoRevisaoServico and the last two dates are
 * nullable. The other value-type members default to 0, '\0' or DateTime.MinValue when not filled.
 */
using System;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class DistribuicaoContatosResponse
    {
        public string Chassi { get; set; }
        public int? Kilometragem { get; set; }
        /// <summary>
        /// Status is a single non-nullable character, so an unset one reads '\0', not a space.
        /// </summary>
        public char Status { get; set; }

        public DateTime DataPrevista { get; set; }

        public int? EmpresaContato { get; set; }

        public int? RevendaContato { get; set; }

        public int? Contato { get; set; }

        public DateTime? DataSugerida { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public int EmpresaFicha { get; set; }
        public int RevendaFicha { get; set; }
        public string DesRevisaoServico { get; set; }
        public string TipoViaEntrega { get; set; }
        /// <summary>
        /// ClienteTel and ClienteCel are longs next to int DDD fields, the same split
        /// ContatoClienteResponse uses.
        /// </summary>
        public int ClienteDDDTel { get; set; }
        public long ClienteTel { get; set; }
        public int ClienteDDDCel { get; set; }
        public long ClienteCel { get; set; }
        public string ClienteEmailTrabalho { get; set; }
        public string ClienteEmailCasa { get; set; }
        public string ClienteLogradouroEntrega { get; set; }
        public string ClienteComplementoEntrega { get; set; }
        public string ClienteBairroEntrega { get; set; }
        public string ClienteMunicipioEntrega { get; set; }
        public string ClienteUfEntrega { get; set; }
        public string ClienteCEPEntrega { get; set; }
        public string DesFamilia { get; set; }
        public string DesModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public int KmAtual { get; set; }
        public int KmMedia { get; set; }
        public DateTime DataAtualizacaoKm { get; set; }
        public string Placa { get; set; }
        public DateTime DataRealizacao { get; set; }
        /// <summary>
        /// Excluido and PossuiCicloVida are strings, not bools, so callers compare text values.
        /// </summary>
        public string Excluido { get; set; }
        public string PossuiCicloVida { get; set; }
        public DateTime? DataUltimaPassagem { get; set; }
        public DateTime? DataPrimeiraVenda { get; set; }
    }
}
