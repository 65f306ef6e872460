/*
 * Reads and updates the global visit-frequency table CAC_FREQUENCIA_VISITA, whose rows pair a
 * fleet size and a purchase propensity with one frequency. AtualizaRegistros loads the rows once,
 * then walks the incoming grid of FrequenciaVisitaModel lines and, for each of the four propensity
 * columns 0 to 3, changes the matching loaded row in place and writes it back through
 * AlteraRegistroCacFrequenciaVisita. ObterListaCacFrequenciaVisita goes the other way, turning the
 * rows into one grid line per fleet size with helpers from CacFrequenciaVisitaRegiaoModulo. Rows
 * are only updated here, never inserted.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Este é o módulo do Cadastro de Frequência de Visita.
    /// </summary>
    public class CacFrequenciaVisitaModulo : BaseModulo
    {

        /// <summary>
        /// Construtor padrão
        /// </summary>
        public CacFrequenciaVisitaModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor que aceita um IMelveLinDbContext como parâmetro.
        /// </summary>
        /// <param name="dbContext">Contexto do banco de dados.</param>
        public CacFrequenciaVisitaModulo(IMelveLinDbContext? dbContext) : base(dbContext)
        {
        }
        /// <summary>
        /// Este método é responsável por consultar a tabela CAC_FREQUENCIA_VISITA.
        /// </summary>
        /// <param name="transaction">Informa uma transação aberta no sql server.</param>
        /// <returns>Retorna o objeto(s) da CAC_FREQUENCIA_VISITA.</returns>
        public List<CacFrequenciaVisitaRegiaoModel> ObterRegistros(int regiao = 0, IDbTransaction? transaction = null)
        {
            // Returns every row, ordered by fleet size then propensity; the column aliases map
            // onto the model's properties by name.
            var sql = $@"SELECT 
						TAMANHO_FROTA TamanhoFrota,
						PROPENSAO_COMPRA PropensaoCompra,
						FREQUENCIA Frequencia
					FROM CAC_FREQUENCIA_VISITA
					 order by TAMANHO_FROTA, PROPENSAO_COMPRA";

            return DbContext.ObterLista<CacFrequenciaVisitaRegiaoModel>(sql, param: new { regiao }, transaction: transaction);
        }


        /// <summary>
        /// Este método é responsável por alterar registros na tabela CAC_FREQUENCIA_VISITA.
        /// </summary>
        /// <param name="registro">Informa os campos que serão alterados na CAC_FREQUENCIA_VISITA</param>
        /// <param name="transaction">Informa uma transação aberta no sql server.</param>
        /// <returns>Retorna a mensagem com o resultado da alteração.</returns>
        public string AlteraRegistroCacFrequenciaVisita(CacFrequenciaVisitaRegiaoModel registro, CacFrequenciaVisitaRegiaoBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            // The new frequency is written where propensity and the original fleet size match; the
            // named parameters are bound from the update model built from the new values and the
            // row identifier.
            var sql = $@"UPDATE CAC_FREQUENCIA_VISITA SET 
					FREQUENCIA = :Frequencia
					WHERE       
                    PROPENSAO_COMPRA = :{nameof(CacFrequenciaVisitaRegiaoModel.PropensaoCompra)}
					AND TAMANHO_FROTA = :OriginalTamanhoFrota";

            // Any database error is rethrown as a BeltaroException whose message embeds the full
            // text of the original exception.
            try
            {
                int qtdeRegistros = DbContext.Execute(sql, new CacFrequenciaVisitaRegiaoUpdateModel(registro, identificadorRegistro), transaction: transaction);
                // Zero affected rows is not an error; it only changes the returned message.
                return qtdeRegistros > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                BeltaroException beltaroEx = new($"Erro ao atualizar registro na tabela 'CAC_FREQUENCIA_VISITA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}");
                throw beltaroEx;
            }
        }

        /// <summary>
        /// Returns the same success text whatever was updated; a grid cell with no matching row is
        /// skipped, and a database failure stops the remaining updates with a BeltaroException.
        /// </summary>
        public string AtualizaRegistros(List<FrequenciaVisitaModel> dadosAlterar, int regiao = 0)
        {
            // Loaded once, so every cell lookup below searches this in-memory list instead of
            // querying again.
            var registrosExistentes = ObterRegistros(regiao);
            ProcessarDadosAlterar(dadosAlterar, regiao, registrosExistentes);
            return "Atualização realizada com sucesso.";
        }

        private void ProcessarDadosAlterar(List<FrequenciaVisitaModel> dadosAlterar, int regiao, List<CacFrequenciaVisitaRegiaoModel> registrosExistentes)
        {
            foreach (var item in dadosAlterar)
            {
                // Propensity indices 0 to 3 correspond to the Frio, Morno, Quente and SuperQuente
                // columns read by GetFrequenciaPorColuna.
                for (int propensaoCompra = 0; propensaoCompra <= 3; propensaoCompra++)
                {
                    AtualizaRegistro(item, regiao, propensaoCompra, registrosExistentes);
                }
            }
        }

        private void AtualizaRegistro(FrequenciaVisitaModel item, int regiao, int propensaoCompra, List<CacFrequenciaVisitaRegiaoModel> registrosExistentes)
        {
            // A row matches only when region, fleet size and propensity all agree; Find returns
            // the first such row, and no match leaves the cell ignored.
            var registroExistente = registrosExistentes.Find(f =>
                f.Regiao == regiao &&
                f.TamanhoFrota == item.TamanhoFrota &&
                f.PropensaoCompra == propensaoCompra);
            if (registroExistente != null)
            {
                EditarRegistro(item, registroExistente);
            }
        }
        private void EditarRegistro(FrequenciaVisitaModel item, CacFrequenciaVisitaRegiaoModel registroExistente)
        {
            // The loaded row is changed in place and its own key values are reused as the
            // identifier, so the UPDATE targets the row as it was read.
            registroExistente.Frequencia = GetFrequenciaPorColuna(item, registroExistente.PropensaoCompra);
            AlteraRegistroCacFrequenciaVisita(registroExistente, identificadorRegistro: new CacFrequenciaVisitaRegiaoBaseModel
            {
                Regiao = registroExistente.Regiao,
                TamanhoFrota = registroExistente.TamanhoFrota,
                PropensaoCompra = registroExistente.PropensaoCompra
            });
        }

        /// <summary>
        /// Maps a propensity index to a grid column, for example coluna 2 returns item.Quente; any
        /// index outside 0 to 3 yields 0.
        /// </summary>
        private long GetFrequenciaPorColuna(FrequenciaVisitaModel item, long coluna)
        {
            switch (coluna)
            {
                case 0: return item.Frio;
                case 1: return item.Morno;
                case 2: return item.Quente;
                case 3: return item.SuperQuente;
                default: return 0;
            }
        }

        public List<FrequenciaVisitaModel> ObterListaCacFrequenciaVisita()
        {
            var frequenciaVisitaList = new List<FrequenciaVisitaModel>();
            // One grid line is produced per fleet size returned here, even when the table holds no
            // rows for it.
            var tamanhoFrotaList = new OfiTamanhoFrotaModulo().GetTamanhoFrota();
            var frequenciaVisitaRegiaoList = ObterRegistros();
            foreach (var item in tamanhoFrotaList)
            {
                // A new CacFrequenciaVisitaRegiaoModulo is built with its default constructor on
                // each call; the helper reuses an existing line for a repeated fleet size instead
                // of adding a second.
                var frequenciaVisita = new CacFrequenciaVisitaRegiaoModulo().GetOrCreateFrequenciaVisita(frequenciaVisitaList, item);
                for (int propensaoCompra = 0; propensaoCompra <= 3; propensaoCompra++)
                {
                    // Copies the frequency for this fleet size and propensity into the matching
                    // column, or 0 when no row exists, so a missing propensity-3 row leaves
                    // SuperQuente at 0.
                    new CacFrequenciaVisitaRegiaoModulo().UpdateFrequenciaVisita(
                        frequenciaVisita,
                        frequenciaVisitaRegiaoList,
                        item.TamanhoFrota,
                        propensaoCompra
                    );
                }
            }
            // The list is empty only when no fleet sizes were returned, since each fleet size adds
            // or reuses a line.
            if (!frequenciaVisitaList.Any())
            {
                throw new BeltaroException($"Nenhum Registro Encontrado");
            }
            return frequenciaVisitaList;
        }
    }
}
