/*
 * Header block of a budget report: budget number, issuer data and logo, report type, dates,
 * department and attending user.
 */
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoHeaderModel
    {
        public long NroOrcamento { get; set; }
        public int DddTelefone { get; set; }
        public long Telefone { get; set; }
        public int DddFax { get; set; }
        public int Fax { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Raw logo bytes, null until assigned, so drawing code must handle a header without a
        /// logo.
        /// </summary>
        public byte[] LogoMarca { get; set; }
        public string Concessionaria { get; set; }
        /// <summary>
        /// TipoRelatorio holds the enum value and DescricaoTipoRelatorio a separate text; nothing
        /// in this class keeps the two in step.
        /// </summary>
        public TipoRelatorioEnum TipoRelatorio { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public string Email { get; set; }
        public string Atendente { get; set; }
        /// <summary>
        /// DtaOrcamento, DataEmissao and DataValidade are non-nullable, so an unset date is
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaOrcamento { get; set; }
        public int Situacao { get; set; }
        public string Complemento { get; set; }
        public int Cep { get; set; }
        public DateTime DataEmissao { get; set; }
        public string Cnpj { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
        public string DescricaoTipoRelatorio { get; set; }
        public DateTime DataValidade { get; set; }
        public int Departamento { get; set; }
        public string NomeDepartamento { get; set; }
        public string EmailTrabalho { get; set; }
        public string RazaoSocial { get; set; }
        /// <summary>
        /// TipoServicoOs is a non-nullable char, so it holds the character with code zero when
        /// never set.
        /// </summary>
        public char TipoServicoOs { get; set; }
        public int Usuario { get; set; }
    }
}
