/*
 * Read-side view of one mechanic, keyed by Empresa, Revenda and Mecanico, with schedule,
 * commission, integration codes and absence dates. It holds some fields that the save input lacks:
 * UltimoCdtFechado, Cpf, IdSimova, IntegrouSimova and MacMecanicoApoauto. It carries no validation
 * attributes.
 */
using System;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class DadosMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Usuario { get; set; }
        public string Nome { get; set; }
        public int? Equipe { get; set; }
        public int SecaoOficina { get; set; }
        public int HorarioOficina { get; set; }
        public double PerComissao { get; set; }
        /// <summary>
        /// The hourly value is decimal, while the commission percentage is double.
        /// </summary>
        public decimal ValHora { get; set; }
        public int Status { get; set; }
        public string TipoServicoVw { get; set; }
        public char? Produtivo { get; set; }
        public char? CdtAberto { get; set; }
        public DateTime? UltimoCdtFechado { get; set; }
        public char? FormaComissao { get; set; }
        public int? HorarioOficinaSab { get; set; }
        public string CodPulsarGmb { get; set; }
        public char? PermiteAgendamento { get; set; }
        public string CodPreparador { get; set; }
        public long? Cpf { get; set; }
        public int? CodStarFord { get; set; }
        public char? CertificadoMasterDiagnosis { get; set; }
        public char? CertificadoTeam21 { get; set; }
        public string NivelHabilidadeSelrozo { get; set; }
        public string IdSimova { get; set; }
        public char? IntegrouSimova { get; set; }
        public string IdServiceBoxPsa { get; set; }
        /// <summary>
        /// Both absence dates are nullable and independent, and nothing here requires both to be
        /// set or orders them.
        /// </summary>
        public DateTime? DtaInicioAusencia { get; set; }
        public DateTime? DtaFimAusencia { get; set; }
        public string SiglaMec { get; set; }
        public string MacMecanicoApoauto { get; set; }
    }
}
