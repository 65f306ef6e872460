/*
 * Reads and stores questionnaire answers ("pesquisas") for one ficha and questionnaire type, both
 * fixed at construction. ObterUltimaPesquisa returns the PESQUISA text of the row with the highest
 * ID_PESQUISA for that key. ManterPesquisa asks FuncoesGerais.BuscaProximoNumero for the next
 * ID_PESQUISA and then inserts a new row, so each saved questionnaire adds a row and never
 * overwrites an earlier one.
 */
using MelveLin.Geral;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.CRM.Modulo
{
    public class CacFichaPesquisaModulo
    {
        #region Propriedades

        public int IdPesquisa { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public long Contato { get; set; }
        public string Tipo { get; set; }

        #endregion

        #region SQL

        public const string COD_QUESTIONARIO_RESGATE = "RE";

        /// <summary>
        /// The subquery picks the highest ID_PESQUISA for the ficha and type; the outer query then
        /// reads that row's PESQUISA by ID alone.
        /// </summary>
        private const string SQL_ULTIMO_QUESTIONARIO_FICHA =
            @"select PESQUISA
                                                         from CAC_FICHA_PESQUISA
                                                        where ID_PESQUISA = (select max(ID_PESQUISA)
                                                                            from CAC_FICHA_PESQUISA
                                                                            where EMPRESA = {0}
                                                                              and REVENDA = {1}
                                                                              and FICHA = {2}
                                                                              and TIPO = '{3}')";

        #endregion

        public CacFichaPesquisaModulo(int Empresa, int Revenda, long Ficha, string Tipo)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Ficha = Ficha;
            this.Tipo = Tipo;
        }

        public string ObterUltimaPesquisa()
        {
            DataTable _dataSetPesquisa = Conexao.GetInstance().GetData(string.Format(SQL_ULTIMO_QUESTIONARIO_FICHA, Empresa, Revenda, Ficha, Tipo?.Replace("'", "''"))).Tables[0];
            // Returns null when the ficha has no questionnaire of this type.
            if (_dataSetPesquisa.Rows.Count > 0)
            {
                return _dataSetPesquisa.Rows[0][0].ToString();
            }

            return null;
        }

        public void ManterPesquisa(string Questionario, long IdAtividade)
        {
            FuncoesGerais _gerais = new FuncoesGerais();
            int _idPesquisa = _gerais.BuscaProximoNumero(1, 1, "CAC_FICHA_PESQUISA", "ID_PESQUISA", 1, "", 0);

            // CONTATO is always written as NULL; the type and questionnaire text have single
            // quotes doubled.
            var _sql = $@"insert into CAC_FICHA_PESQUISA (ID_PESQUISA, EMPRESA, REVENDA, FICHA, CONTATO, TIPO, PESQUISA, ID_ATIVIDADE) 
                            values ({_idPesquisa}, {Empresa}, {Revenda}, {Ficha}, null, '{Tipo?.Replace("'", "''")}', '{Questionario?.Replace("'", "''")}', {IdAtividade})";

            Conexao.GetInstance().ManipulasiData(_sql);
        }
    }
}
