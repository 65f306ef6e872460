/*
 * Maintains truck body types in OFI_CAMINHOES_CARROCERIA. Each insert, update and delete is logged
 * through FuncoesGerais.GravaLogAlteracao with the operation codes "I", "A" and "E". Update and
 * Delete read the existing row before writing so the log receives the old values.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCaminhoesCarroceriaModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        private string GetSelectString()
        {
            return @"select CAMINHOES_CARROCERIA as CaminhoesCarroceria,
                            DESCRICAO as DesCaminhoesCarroceria
                       from OFI_CAMINHOES_CARROCERIA ";
        }

        public List<OfiCaminhoesCarroceriaModel> Get()
        {
            return DbContext.ObterLista<OfiCaminhoesCarroceriaModel>(GetSelectString());
        }

        public void Insert(OfiCaminhoesCarroceriaModel model)
        {
            string cmd = @"INSERT INTO OFI_CAMINHOES_CARROCERIA (CAMINHOES_CARROCERIA, DESCRICAO) 
                                       VALUES (:CaminhoesCarroceria, :DesCaminhoesCarroceria)";

            DbContext.Execute(cmd, model);
            // An insert has no previous state, so the new model is logged as both the old and the
            // new values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "OFI_CAMINHOES_CARROCERIA", model.CaminhoesCarroceria.ToString(), model, model);
        }

        public void Update(OfiCaminhoesCarroceriaModel model, int caminhoesCarroceriaAux)
        {
            // The old row is read by the current key before the update runs, because it could not
            // be found by that key afterwards if the key changes.
            var antigo = DbContext.Obter<OfiCaminhoesCarroceriaModel>($"{GetSelectString()} where CAMINHOES_CARROCERIA = :caminhoesCarroceriaAux", new { caminhoesCarroceriaAux });

            string cmd = @"UPDATE OFI_CAMINHOES_CARROCERIA set CAMINHOES_CARROCERIA = :CaminhoesCarroceria, 
                            DESCRICAO = :DesCaminhoesCarroceria
                            WHERE CAMINHOES_CARROCERIA = :CaminhoesCarroceriaAux";
            DbContext.Execute(cmd, new
            {
                model.CaminhoesCarroceria,
                model.DesCaminhoesCarroceria,
                caminhoesCarroceriaAux
            });
            // Logged under the new key, with the row read earlier as the old values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "OFI_CAMINHOES_CARROCERIA", model.CaminhoesCarroceria.ToString(), antigo, model);
        }
        public void Delete(int CaminhoesCarroceria)
        {
            // The row is read before the delete so its contents can still be logged; if no row
            // matches, antigo is null.
            var antigo = DbContext.Obter<OfiCaminhoesCarroceriaModel>($"{GetSelectString()} where CAMINHOES_CARROCERIA = :CaminhoesCarroceria", new { CaminhoesCarroceria });

            string cmd = @"DELETE FROM OFI_CAMINHOES_CARROCERIA 
                                WHERE CAMINHOES_CARROCERIA = :CaminhoesCarroceria";

            DbContext.Execute(cmd, new { CaminhoesCarroceria });

            // The deleted row is logged as both the old and the new values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "OFI_CAMINHOES_CARROCERIA", CaminhoesCarroceria.ToString(), antigo, antigo);
        }
    }
}
