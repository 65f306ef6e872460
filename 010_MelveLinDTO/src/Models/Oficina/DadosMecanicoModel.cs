/*
 * Carries one mechanic's values with no logic of its own; a non-nullable number a caller leaves
 * unset stays 0, while the nullable members can hold null for an empty column.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One OFI_MECANICO row, as OfiMecanicoModulo reads (ObterMecanico, PesquisarMecanicos) and
    /// writes it (IncluirMecanico, AlterarMecanico); the property names are the columns' aliases.
    /// </summary>
    public class DadosMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        /// <summary>
        /// Nullable, unlike Empresa, Revenda and Mecanico, so a mechanic with no team keeps null
        /// here instead of 0.
        /// </summary>
        public int? Equipe { get; set; }
        public int SecaoOficina { get; set; }
        public int HorarioOficina { get; set; }
        public string Nome { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// This is a double while ValHora below is a decimal, so arithmetic that mixes the two
        /// needs an explicit cast in C#.
        /// </summary>
        public double PerComissao { get; set; }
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
        /// <summary>
        /// The photo's bytes (FOTO_MECANICO); null when the mechanic has no photo.
        /// </summary>
        public byte[] FotoMecanico { get; set; }
        public char? CertificadoMasterDiagnosis { get; set; }
        public char? CertificadoTeam21 { get; set; }
        public string NivelHabilidadeSelrozo { get; set; }
        public string IdServiceBoxPsa { get; set; }
        /// <summary>
        /// Start and end of an absence; each is nullable on its own, so nothing here requires both
        /// to be set or the end to come after the start.
        /// </summary>
        public DateTime? DtaInicioAusencia { get; set; }
        public DateTime? DtaFimAusencia { get; set; }
        public string SiglaMec { get; set; }
        public string MacMecanicoApoauto { get; set; }
    }
}
