/*
 * Filter request made of two required integer codes, optional date bounds, yes/no switches and
 * vehicle attributes. The bool switches are not nullable, so an omitted one arrives as false and
 * cannot be told apart from an explicit false.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ConsultarCicloVidaRequest
    {
        public string EmpresaRevenda { get; set; }
        /// <summary>
        /// RequiredAttribute only rejects null, so on an int it passes for any value; an omitted
        /// CodigoEmpresa is 0 and raises no message.
        /// </summary>
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }
        public DateTime? DataPrevistaInicial { get; set; }

        public DateTime? DataPrevistaFinal { get; set; }

        public bool CicloPorTempo { get; set; }

        public bool CicloPorKm { get; set; }

        public bool ClienteAceitaSerContatado { get; set; }

        public bool ClientePCD { get; set; }

        public bool PessoaFisica { get; set; }

        public bool PessoaJuridica { get; set; }

        public int? AnoVeiculo { get; set; }
        public string ModeloVeiculo { get; set; }

        public string MarcaVeiculo { get; set; }

        public string FamiliaVeiculo { get; set; }

        public string TipoRevisaoVeiculo { get; set; }

        public bool SelecionarVeiculosJaDistribuidos { get; set; }

        public bool ConsiderarApenasPrimeiroPeriodico { get; set; }

        public bool NaoSelecionarVeiculosContatoRevisaoAndamento { get; set; }

        public int? GrupoManutencao { get; set; }
    }
}
