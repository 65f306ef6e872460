/*
 * Reads, inserts and updates AFX_INTEGRACAO rows through the DbContext inherited from BaseModulo,
 * each row addressed by empresa, revenda, contato and ordem. The read adds descriptions by joining
 * the BAIXA and AQUISICAO asset, movement-type and patrimonial-account tables. ExisteBemNaNota
 * checks whether a BAIXA asset is already linked to a contato. Every method takes an optional
 * transaction and passes it unchanged to the context, so callers can run several of these calls in
 * one unit.
 */
using MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

#nullable disable
namespace MelveLin.Contabilidade.Modulo.AtivoFixo
{
    public class AfxIntegracaoModulo : BaseModulo, IAfxIntegracaoModulo
    {
        public AfxIntegracaoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        /// <summary>
        /// All five joins are LEFT JOINs, so the integration row is still returned when a lookup
        /// has no match, and only that description comes back null. The BAIXA asset is matched in
        /// AFI.REVENDA. The AQUISICAO asset and the patrimonial account are matched in
        /// REVENDA_AQUISICAO. Movement types are matched on the code alone, with no empresa filter.
        /// The :empresa, :revenda, :contato and :ordem placeholders are bound by name from the
        /// anonymous object's property names.
        /// </summary>
        public ResponseAfxIntegracaoModel ObterDadosAfxIntegracao(int empresa, int revenda, long contato, int ordem, IDbTransaction transaction = null)
        {
            string command = @"SELECT AFI.BEM_BAIXA BemBaixa,
                                 AFI.AGREGADO_BAIXA AgregadoBaixa,
                                 AFI.TIPO_MOVIMENTO_BAIXA TipoMovimentoBaixa,
                                 AFI.REVENDA_AQUISICAO RevendaAquisicao,
                                 AFI.BEM_AQUISICAO BemAquisicao,
                                 AFI.TIPO_MOVIMENTO_AQUISICAO TipoMovimentoAquisicao,
                                 AFI.CONTA_PATRIMONIAL_AQUISICAO ContaPatrimonialAquisicao,
                                 AFI.CENTRO_CUSTO_AQUISICAO CentroCustoAquisicao,
                                 ABB.DES_BEM DesBemBaixa,
                                 ABA.DES_BEM DesBemAquisicao,
                                 TMB.DES_TIPO_MOVIMENTO DesMovBaixa,
                                 TMA.DES_TIPO_MOVIMENTO DesMovAquisicao,
                                 CTP.DES_CONTA_PATRIMONIAL DesContaPatrimonial
                            FROM AFX_INTEGRACAO AFI
                       LEFT JOIN AFX_BEM ABB ON AFI.EMPRESA = ABB.EMPRESA AND AFI.REVENDA = ABB.REVENDA AND AFI.BEM_BAIXA = ABB.BEM AND AFI.AGREGADO_BAIXA = ABB.AGREGADO
                       LEFT JOIN AFX_BEM ABA ON AFI.EMPRESA = ABA.EMPRESA AND AFI.REVENDA_AQUISICAO = ABA.REVENDA AND AFI.BEM_AQUISICAO = ABA.BEM AND AFI.AGREGADO_AQUISICAO = ABA.AGREGADO
                       LEFT JOIN AFX_TIPO_MOVIMENTO TMB ON AFI.TIPO_MOVIMENTO_BAIXA = TMB.TIPO_MOVIMENTO
                       LEFT JOIN AFX_TIPO_MOVIMENTO TMA ON AFI.TIPO_MOVIMENTO_AQUISICAO = TMA.TIPO_MOVIMENTO
                       LEFT JOIN AFX_CONTA_PATRIMONIAL CTP ON AFI.EMPRESA = CTP.EMPRESA AND AFI.REVENDA_AQUISICAO = CTP.REVENDA AND AFI.CONTA_PATRIMONIAL_AQUISICAO = CTP.CONTA_PATRIMONIAL
                           WHERE AFI.EMPRESA = :empresa
                             AND AFI.REVENDA = :revenda
                             AND AFI.CONTATO = :contato 
                             AND AFI.ORDEM = :ordem";
            return DbContext.Obter<ResponseAfxIntegracaoModel>(command, new { empresa, revenda, contato, ordem }, transaction);
        }

        /// <summary>
        /// Every one of the 13 columns is written from the model's same-named properties. The
        /// caller therefore has to fill both the BAIXA and the AQUISICAO fields, along with the
        /// four key fields.
        /// </summary>
        public void SalvarAfxIntegracao(AfxIntegracaoModel model, IDbTransaction transaction = null)
        {
            var command = @"INSERT INTO AFX_INTEGRACAO
                                        (EMPRESA, REVENDA, CONTATO, ORDEM, TIPO_MOVIMENTO_BAIXA, BEM_BAIXA, AGREGADO_BAIXA, 
                                         TIPO_MOVIMENTO_AQUISICAO, REVENDA_AQUISICAO, BEM_AQUISICAO, AGREGADO_AQUISICAO, 
                                         CONTA_PATRIMONIAL_AQUISICAO, CENTRO_CUSTO_AQUISICAO)
                                 VALUES (:Empresa, :Revenda, :Contato, :Ordem, :TipoMovimentoBaixa, :BemBaixa, :AgregadoBaixa,
                                         :TipoMovimentoAquisicao, :RevendaAquisicao, :BemAquisicao, :AgregadoAquisicao,
                                         :ContaPatrimonialAquisicao, :CentroCustoAquisicao)";
            DbContext.Execute(command, model, transaction);
        }

        /// <summary>
        /// Only the three BAIXA columns are changed, and the AQUISICAO columns keep the values
        /// written at insert. The four key properties on the model choose the row. If no row
        /// matches, nothing is updated and this method raises no error of its own.
        /// </summary>
        public void AtualizarAfxIntegracao(AfxIntegracaoModel model, IDbTransaction transaction = null)
        {
            var command = @"UPDATE AFX_INTEGRACAO
                               SET BEM_BAIXA = :BemBaixa, AGREGADO_BAIXA = :AgregadoBaixa, TIPO_MOVIMENTO_BAIXA = :TipoMovimentoBaixa
                             WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND ORDEM = :Ordem";
            DbContext.Execute(command, model, transaction);
        }

        /// <summary>
        /// The query does not filter on ORDEM, so it looks across every ordem of the contato. A
        /// match in any of them makes the method return true.
        /// </summary>
        public bool ExisteBemNaNota(int empresa, int revenda, long contato, long bem, int agregado, IDbTransaction transaction = null)
        {
            const string command = @"SELECT 'S'
                               FROM AFX_INTEGRACAO
                              WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND CONTATO = :contato
                                AND BEM_BAIXA = :bem
                                AND AGREGADO_BAIXA = :agregado";
            // The result is true only when the scalar equals "S", and any other value, including
            // null, gives false.
            return DbContext.ExecuteScalar<string>(command, new { empresa, revenda, contato, bem, agregado }, transaction) == "S";
        }
    }
}
