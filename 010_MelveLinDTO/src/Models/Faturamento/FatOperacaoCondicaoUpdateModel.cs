/*
 * Flattens an update of one operation condition into a single object. It holds the new values and,
 * in the Original* properties, the key of the row as it stood before. The constructor reads the
 * key from registroOriginal and everything else from registroBase, matching the two parts of
 * FatOperacaoCondicaoEstruturaUpdateModel.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoCondicaoUpdateModel : FatOperacaoCondicaoModel
    {
        public Int32 OriginalEmpresa { get; set; }

        public Int32 OriginalRevenda { get; set; }

        public Int32 OriginalOperacao { get; set; }

        public Int32 OriginalCondicao { get; set; }

        public Int32 OriginalContador { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance is built from both parts. A null
        /// argument throws NullReferenceException at its first property read.
        /// </summary>
        public FatOperacaoCondicaoUpdateModel(FatOperacaoCondicaoModel registroBase, FatOperacaoCondicaoBaseModel registroOriginal)
        {
            // Each key field is read twice: the old value goes into Original* and the new one into
            // the inherited property. For example, Condicao 3 before and 4 after gives
            // OriginalCondicao 3 and Condicao 4.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalOperacao = registroOriginal.Operacao;
            Operacao = registroBase.Operacao;

            OriginalCondicao = registroOriginal.Condicao;
            Condicao = registroBase.Condicao;

            OriginalContador = registroOriginal.Contador;
            Contador = registroBase.Contador;

            // Copies the payload with one assignment per property of FatOperacaoCondicaoModel, in
            // declaration order.
            ValOperacaoCondicao = registroBase.ValOperacaoCondicao;
            Caixa = registroBase.Caixa;
            Banco = registroBase.Banco;
            DtaVencimentoCheque = registroBase.DtaVencimentoCheque;
            NumeroParcelasCartao = registroBase.NumeroParcelasCartao;
            NumeroCheque = registroBase.NumeroCheque;
            NroBancoCheque = registroBase.NroBancoCheque;
            AgenciaCheque = registroBase.AgenciaCheque;
            ProprietarioCheque = registroBase.ProprietarioCheque;
            ContaCorrenteCheque = registroBase.ContaCorrenteCheque;
            CodigoCmc7Cheque = registroBase.CodigoCmc7Cheque;
            Identificacao = registroBase.Identificacao;
            DesPagamento = registroBase.DesPagamento;
            TaxaAdministradora = registroBase.TaxaAdministradora;
            UfCompensacao = registroBase.UfCompensacao;
            PracaCompensacao = registroBase.PracaCompensacao;
            TipoOperacao = registroBase.TipoOperacao;
            TefVinculado = registroBase.TefVinculado;
            UsuarioTefVinculado = registroBase.UsuarioTefVinculado;
            DtaTefVinculado = registroBase.DtaTefVinculado;
            FatNumcondicao = registroBase.FatNumcondicao;
            NroPac = registroBase.NroPac;
            NumeroPagamento = registroBase.NumeroPagamento;
            NumeroNsu = registroBase.NumeroNsu;
            NumeroAutorizacaoCartao = registroBase.NumeroAutorizacaoCartao;
            CodigoBandeiraCartao = registroBase.CodigoBandeiraCartao;
            DesBandeiraCartao = registroBase.DesBandeiraCartao;
            CnpjAdquirente = registroBase.CnpjAdquirente;
            ValTaxaAdicional = registroBase.ValTaxaAdicional;
            ValIssRetido = registroBase.ValIssRetido;
            IdPagamentoSefazSat = registroBase.IdPagamentoSefazSat;
            IdFilaSefazSat = registroBase.IdFilaSefazSat;
            IdRetornoSefazSat = registroBase.IdRetornoSefazSat;
            IdReferenciaClientSat = registroBase.IdReferenciaClientSat;
            ValBasePiscofinsSt = registroBase.ValBasePiscofinsSt;
            ValPisSt = registroBase.ValPisSt;
            ValCofinsSt = registroBase.ValCofinsSt;
            ValBaseCsll = registroBase.ValBaseCsll;
            ValCsll = registroBase.ValCsll;
            ValPecas = registroBase.ValPecas;
            ValServicos = registroBase.ValServicos;
            // Copying ends here. NroDuplicataEL, NroFaturaEL, DtaVenctoEL, ClienteTitulo and
            // SiglaIdentificadora are not assigned and stay null. A property added to the base
            // model is carried over only if a line is added to this list.
            NumeroLoteCartao = registroBase.NumeroLoteCartao;
        }
    }
}
