/*
 * Maintains FAT_IMP_FISCAL_ALIQUOTA, whose rows tie an IMPRESSORA and POSICAO_IMPRESSORA to a
 * CODIGO_TRIBUTACAO, a PERCENTUAL, a VINCULACAO and a CODFISCAL_OPERACAO for an EMPRESA and
 * REVENDA. GetSelect returns a select that is already filtered by EMPRESA and REVENDA, so every
 * read appends its own conditions with "and" instead of "where". Updates, deletes and the
 * existence check find a row by five values. The string position is quoted and has its single
 * quotes doubled. Inserts and updates bind ':' parameters from the model.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatImpFiscalAliquotaModulo
    {
        /// <summary>
        /// Reads with nolock: true and sorts by CODFISCAL_OPERACAO. The list is turned into an
        /// array before it is returned.
        /// </summary>
        public FatImpFiscalAliquotaModel[] GetFatImpFiscalAliquota(int empresa, int revenda)
        {
            string sql = GetSelect(empresa, revenda) + " order by CODFISCAL_OPERACAO";

            var result = Conexao.GetInstance().ObterLista<FatImpFiscalAliquotaModel>(sql, nolock: true).ToArray();

            return result;
        }

        public void PostFatImpFiscalAliquota(FatImpFiscalAliquotaModel model)
        {
            string sql = @"insert into FAT_IMP_FISCAL_ALIQUOTA 
                             ( EMPRESA , REVENDA , IMPRESSORA , POSICAO_IMPRESSORA , CODIGO_TRIBUTACAO , PERCENTUAL , VINCULACAO , CODFISCAL_OPERACAO ) values 
                            (:Empresa, :Revenda, :Impressora, :PosicaoImpressora, :CodigoTributacao, :Percentual, :Vinculacao, :CodFiscalOperacao)";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// The separate key parameters name the row as it is stored, and the model supplies the
        /// replacements. This means IMPRESSORA, POSICAO_IMPRESSORA and CODIGO_TRIBUTACAO can
        /// themselves change. EMPRESA and REVENDA are not in the SET list and stay as they are.
        /// </summary>
        public void PutFatImpFiscalAliquota(FatImpFiscalAliquotaModel model, int empresa, int revenda, int impressora, string posicaoImpressora, int codigoTributacao)
        {
            string sql = $@"update FAT_IMP_FISCAL_ALIQUOTA set
                                    IMPRESSORA = :Impressora,
                                    POSICAO_IMPRESSORA = :PosicaoImpressora,
                                    CODIGO_TRIBUTACAO = :CodigoTributacao,
                                    PERCENTUAL = :Percentual,
                                    VINCULACAO = :Vinculacao,
                                    CODFISCAL_OPERACAO = :CodFiscalOperacao
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    IMPRESSORA = {impressora} and
                                    POSICAO_IMPRESSORA = '{posicaoImpressora?.Replace("'", "''")}' and
                                    CODIGO_TRIBUTACAO = {codigoTributacao}";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes the rows matching all five key values. Every value is inline, so ManipulasiData
        /// runs it without a parameter object.
        /// </summary>
        public void DeleteFatImpFiscalAliquota(int empresa, int revenda, int impressora, string posicaoImpressora,
            int codigoTributacao)
        {
            string sql = $@"delete from FAT_IMP_FISCAL_ALIQUOTA 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    IMPRESSORA = {impressora} and
                                    POSICAO_IMPRESSORA = '{posicaoImpressora?.Replace("'", "''")}' and
                                    CODIGO_TRIBUTACAO = {codigoTributacao}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// The EMPRESA and REVENDA filter is built in, so callers may only add "and ..." conditions
        /// or an "order by".
        /// </summary>
        private string GetSelect(int empresa, int revenda)
        {
            return $@"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            IMPRESSORA as Impressora,
                            POSICAO_IMPRESSORA as PosicaoImpressora,
                            CODIGO_TRIBUTACAO as CodigoTributacao,
                            PERCENTUAL as Percentual,
                            VINCULACAO as Vinculacao,
                            CODFISCAL_OPERACAO as CodFiscalOperacao
                        from FAT_IMP_FISCAL_ALIQUOTA where empresa = {empresa} and REVENDA = {revenda}";
        }

        /// <summary>
        /// Returns true when Obter finds a row matching all five key values, and false when it
        /// returns null.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int impressora, string posicaoImpressora, int codigoTributacao)
        {
            string sql = GetSelect(empresa, revenda) + $@" and IMPRESSORA = {impressora}
                                                           and POSICAO_IMPRESSORA = '{posicaoImpressora?.Replace("'", "''")}'
                                                           and CODIGO_TRIBUTACAO = {codigoTributacao}"; 
            var mntUsuario = Conexao.GetInstance().Obter<FatImpFiscalAliquotaModel>(sql);

            return mntUsuario is not null;
        }

        /// <summary>
        /// Runs the same query, options and ordering as GetFatImpFiscalAliquota, so both return the
        /// same rows for a given pair.
        /// </summary>
        public FatImpFiscalAliquotaModel[] GetComboImpressoraFiscal(int empresa, int revenda)
        {
            string sql = GetSelect(empresa, revenda) + " order by CODFISCAL_OPERACAO";

            var result = Conexao.GetInstance().ObterLista<FatImpFiscalAliquotaModel>(sql, nolock: true).ToArray();

            return result;
        }

        /// <summary>
        /// A fixed list of three anonymous value/label pairs for VINCULACAO. The values are
        /// strings: "0" for ICMS, "1" for ISS and "9" for the Mapa Resumo exclusion.
        /// </summary>
        public object[] GetComboVinculacao()
        {
            var result = new object[]
            {
                new {value = "0", label = "ICMS"},
                new {value = "1", label = "ISS"},
                new {value = "9", label = "Não utilizada no Mapa Resumo"},
            };

            return result;
        }
    }
}
