/*
 * Holds header values for a report: company address and contacts, the Usuario and Atendente,
 * Contato, NroOrcamento, dates, logo bytes, situation, department and report type. Apart from
 * DescricaoTipoRelatorio, every member is a plain auto-property.
 */
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoHeaderModel
    {
        public string? Concessionaria { get; set; }

        public string? RazaoSocial { get; set; }

        public string? Endereco { get; set; }

        public string? Complemento { get; set; }

        public string? Bairro { get; set; }

        public int Cep { get; set; }

        public string? Cidade { get; set; }

        public string? Uf { get; set; }

        /// <summary>
        /// Each phone is split into an int area part and a long number part, and both read as 0
        /// when unset.
        /// </summary>
        public int DddTelefone { get; set; }

        public long Telefone { get; set; }

        public string? Email { get; set; }

        public string? EmailTrabalho { get; set; }

        public int DddCelular { get; set; }

        public long Celular { get; set; }

        public string? Cnpj { get; set; }

        public string? InscricaoEstadual { get; set; }

        public string? InscricaoMunicipal { get; set; }

        public int Usuario { get; set; }

        public string? Atendente { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// NroOrcamento is the only nullable number here, so a header can exist without it.
        /// </summary>
        public long? NroOrcamento { get; set; }

        public DateTime DataEmissao { get; set; }

        public byte[]? LogoMarca { get; set; }

        public int Situacao { get; set; }

        private string _descricaoTipoRelatorio { get; set; }

        /// <summary>
        /// The getter falls back to "Atendimento" when the backing value is null or empty, so it
        /// never returns null or empty. For example, after setting "" a read gives "Atendimento",
        /// so assigning an empty value restores the fallback instead of clearing the text.
        /// </summary>
        public string DescricaoTipoRelatorio
        {
            get
            {
                if (!string.IsNullOrEmpty(_descricaoTipoRelatorio))
                    return _descricaoTipoRelatorio;

                return "Atendimento";
            }
            set
            {
                _descricaoTipoRelatorio = value;
            }
        }

        public TipoRelatorioEnum TipoRelatorio { get; set; }

        public int Departamento { get; set; }

        public string? NomeDepartamento { get; set; }

        public DateTime DtaOrcamento { get; set; }

        public char TipoServicoOs { get; set; }
    }
}
