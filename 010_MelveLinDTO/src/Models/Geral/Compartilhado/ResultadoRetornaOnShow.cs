/*
 * Bundles what a client screen gets on show. This includes lookup lists such as professions,
 * street types, regions, categories, CEPs, states, segments, activity branches and marital status,
 * plus client records, required-field and permission settings, and the OnCreate parameters in
 * ParametrosTela. There is no constructor, so every list and object starts null until it is
 * filled.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Results.Geral;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoRetornaOnShow
    {
        public List<AtividadeProfissaoModel> Profissao { get; set; }
        public bool BPVCategoria { get; set; }
        public string MensagemErro { get; set; }
        public Char RequisitarTelefone { get; set; }
        public string Status { get; set; }
        public List<GerTipoviaModel> TipoVia { get; set; }
        public List<FatRegiaoModel> Regiao { get; set; }
        public List<FatClienteModel> Cliente { get; set; }
        public int iPVCategoria { get; set; }
        public List<FatCategoriaClienteModel> CategoriaCliente { get; set; }
        public List<FatCEPModel> CEP { get; set; }
        public int Acao { get; set; }
        public List<GerEstadoModel> Estado { get; set; }
        public List<FatSegmentoModel> Segmento { get; set; }
        public List<AtividadeProfissaoModel> RamoAtividade { get; set; }
        public List<EstadoCivilModel> EstadoCivil { get; set; }
        public CamposObrigatoriosCliente CamposObrigatorios { get; set; }
        public PermissaoCamposCliente PermissaoCamposAlteracao { get; set; }
        public PermissaoCamposCliente PermissaoCamposInclusao { get; set; }
        public ResultadoRetornaOnCreate ParametrosTela { get; set; }
        /// <summary>
        /// This DadosAdicionais is independent of ParametrosTela.DadosAdicionais, and nothing here
        /// keeps the two in step.
        /// </summary>
        public bool DadosAdicionais { get; set; }
    }
}
