/*
 * Keeps the header rows of FAT_CHECK_RESPOSTA and their item rows consistent when a vehicle
 * questionnaire is saved. To insert, it takes a new RESPOSTA number, writes the header and copies
 * that number back into the incoming model, and only then writes the items. To change an answer,
 * it deletes all existing items, rewrites the header and inserts the items again. In both paths
 * items are written only when the model's Motivo has no value. Item rows are written through a
 * separate FatCheckRespostaItemModulo created without a context.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCheckRespostaModulo : BaseModulo
    {
        public FatCheckRespostaModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public void CriaRegistroFatCheckResposta(FatCheckRespostaModel registro)
        {
            string SQL = @"INSERT INTO FAT_CHECK_RESPOSTA (
					RESPOSTA,
					EMPRESA,
					REVENDA,
					QUESTIONARIO,
					VEICULO,
					USUARIO,
					DTA_RESPOSTA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR)
					VALUES (
					:Resposta,
					:Empresa,
					:Revenda,
					:Questionario,
					:Veiculo,
					:Usuario,
					:DtaResposta,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador)";

            DbContext.Execute(SQL, registro);
        }

        /// <summary>
        /// Updates the header found by respostaOriginal. RESPOSTA and QUESTIONARIO are not in the
        /// SET list, so both keep their stored values.
        /// </summary>
        public void AlteraRegistrCheckResposta(FatCheckRespostaModel registro, long respostaOriginal)
        {
            string SQL = @"UPDATE FAT_CHECK_RESPOSTA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						VEICULO = :Veiculo,
						USUARIO = :Usuario,
						DTA_RESPOSTA = :DtaResposta
					WHERE
						RESPOSTA = :respostaOriginal";

            // An anonymous object is used so that :respostaOriginal can bind to the parameter,
            // while the other names bind to the copied model properties.
            DbContext.Execute(SQL, new {
                                            registro.Empresa,
                                            registro.Revenda,
                                            registro.Veiculo,
                                            registro.Usuario,
                                            registro.DtaResposta,
                                            respostaOriginal});
        }

        public void AlteraRespostaQuestionarioVeiculo(CacRespostaQuestModel model)
        {
            FatCheckRespostaItemModulo itemModulo = new FatCheckRespostaItemModulo();

            // Items are cleared first, and the later insert rebuilds them from model.Itens.
            // Resposta.Value throws if the model carries no answer number.
            itemModulo.ExcluiRespostaItem(model.Resposta.Value);

            AlteraRegistrCheckResposta(new FatCheckRespostaModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Veiculo = model.Veiculo,
                Usuario = model.Usuario,
                DtaResposta = model.Data.Value
            },
            model.Resposta.Value);

            // When Motivo has a value, the header is updated but no items are written again, so
            // the answer is left with no item rows.
            if (!model.Motivo.HasValue)
            {
                InsereItensRepostas(model);
            }
        }

        public void InsereRespostaQuestionarioVeiculo(CacRespostaQuestModel model)
        {
            var registro = new FatCheckRespostaModel();
            // The new key comes from BuscaProximoNumero for table FAT_CHECK_RESPOSTA and column
            // RESPOSTA, and is cast to long before the insert.
            registro.Resposta = (long)new FuncoesGerais().BuscaProximoNumero(1, 1, "FAT_CHECK_RESPOSTA", "RESPOSTA");
            registro.Empresa = model.Empresa;
            registro.Revenda = model.Revenda;
            // A missing questionnaire is stored as 0. A missing Data makes .Value throw before
            // anything is written.
            registro.Questionario = model.Questionario ?? 0;
            registro.Veiculo = model.Veiculo;
            registro.Usuario = model.Usuario;
            registro.DtaResposta = model.Data.Value;

            // Columns not set above, such as NUMERO_NOTA_FISCAL and CONTADOR, are inserted with
            // whatever defaults the new model holds.
            CriaRegistroFatCheckResposta(registro);

            // InsereItensRepostas reads Model.Resposta, so this copy must happen before the items
            // are written.
            model.Resposta = registro.Resposta;

            if (!model.Motivo.HasValue)
            {
                InsereItensRepostas(model);
            }
        }

        /// <summary>
        /// Writes one row per answered item, or one row per choice for items with MultiplaEscolha.
        /// DesResposta is always an empty string.
        /// </summary>
        private void InsereItensRepostas(CacRespostaQuestModel Model)
        {
            var fatCheckRespostaItemModulo = new FatCheckRespostaItemModulo();
            
            foreach (var item in Model.Itens)
            {
                // A null or empty MultiplaEscolha falls to the else branch, which writes a single
                // row using item.Escolha.
                if(item.MultiplaEscolha != null && item.MultiplaEscolha.Length > 0)
                {
                    foreach (var escolha in item.MultiplaEscolha)
                    {
                        // The item itself is changed on each pass. After the loop, item.Escolha
                        // holds the last choice. With choices {3, 5}, two rows are written, with
                        // Escolha 3 and 5.
                        item.Resposta = Model.Resposta;
                        item.Escolha = escolha;
                        fatCheckRespostaItemModulo.CriaRegistroFatCheckRespostaItem(new FatCheckRespostaItemModel
                        {
                            Empresa = item.Empresa,
                            Resposta = item.Resposta ?? 0,
                            DesResposta = "",
                            Escolha = item.Escolha,
                            Questao = item.Questao
                        });
                    }
                }
                else
                {
                    item.Resposta = Model.Resposta;

                    fatCheckRespostaItemModulo.CriaRegistroFatCheckRespostaItem(new FatCheckRespostaItemModel
                    {
                        Empresa = item.Empresa,
                        Resposta = item.Resposta ?? 0,
                        DesResposta = "",
                        Escolha = item.Escolha,
                        Questao = item.Questao
                    });
                }
            }
        }

        /// <summary>
        /// Finds the answer for one company, questionnaire and vehicle. The result is nullable, so
        /// callers must handle a missing answer.
        /// </summary>
        public long? ObterResposta(int empresa, long questionario, string veiculo, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT RESPOSTA 
                            FROM FAT_CHECK_RESPOSTA 
                           WHERE EMPRESA = :empresa
                             AND QUESTIONARIO = :questionario
                             AND VEICULO = :veiculo";
            return DbContext.ObterScalar<long?>(SQL, new { empresa, questionario, veiculo }, transaction);
        }

        public void ExcluiResposta(long resposta, System.Data.IDbTransaction transaction = null)
        {

            // Deletes only the header row. Item rows are removed separately with
            // ExcluiRespostaItem.
            var SQL = @"DELETE FROM FAT_CHECK_RESPOSTA WHERE RESPOSTA = :resposta ";

            DbContext.Execute(SQL, new { resposta}, transaction);
        }
    }
}
