/*
 * Holds header values for the NroOs report: company address and contacts, user, NroOs,
 * DataEmissao, logo bytes, Observacao, Contato, Termo and report type. Unlike
 * AutoShopOrcamentoHeaderModel, it has no fallback description, and its number is a non-nullable
 * long.
 */
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoHeaderModel
    {
        public string? Concessionaria { get; set; }

        public string? RazaoSocial { get; set; }

        public string? Endereco { get; set; }

        public string? Complemento { get; set; }

        public string? Bairro { get; set; }

        public int Cep { get; set; }

        public string? Cidade { get; set; }

        public string? Uf { get; set; }

        public int DddTelefone { get; set; }

        public long Telefone { get; set; }

        public string? Email { get; set; }

        /// <summary>
        /// EmailTrabalho, InscricaoEstadual, InscricaoMunicipal, Atendente and Observacao are not
        /// marked nullable, but none gets a default, so all can still be null.
        /// </summary>
        public string EmailTrabalho { get; set; }

        public int DddCelular { get; set; }

        public long Celular { get; set; }

        public string? Cnpj { get; set; }

        public string InscricaoEstadual { get; set; }

        public string InscricaoMunicipal { get; set; }

        public int Usuario { get; set; }

        public string Atendente { get; set; }

        public long NroOs { get; set; }

        public DateTime DataEmissao { get; set; }

        public byte[]? LogoMarca { get; set; }

        public string Observacao { get; set; }

        public long Contato { get; set; }

        public char TipoServicoOs { get; set; }

        public string? Termo { get; set; }

        public TipoRelatorioEnum TipoRelatorio { get; set; }
    }
}
