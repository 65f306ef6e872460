/*
 * Parameter bundles for CRM service information and for a direct sale's users and contact form.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class InformacaoAtendimentoParametros
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public Int32 Contato { get; set; }
        public Int32 ItemEstoque { get; set; }
        public Int32 Contador { get; set; }
        public Int32 Usuario { get; set; }
        /// <summary>
        /// The three nullable numbers can each be left out; the other fields default to 0 when
        /// unset.
        /// </summary>
        public Int32? NroSolicitacao { get; set; }
        public Int32? NroLancamento { get; set; }
        public Int32? NroOs { get; set; }
    }

    public class InformacaoAplicacaoVendaDireta
    {
        public int UsuarioOriginal { get; set; }
        public int UsuarioVendedor { get; set; }
        public int FormaContato { get; set; }
    }
}
