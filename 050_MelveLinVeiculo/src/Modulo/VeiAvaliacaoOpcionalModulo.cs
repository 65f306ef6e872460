/*
 * Handles the model-specific optionals chosen for an evaluation in VEI_AVALIACAO_OPCIONAL.
 * SelRegistroOpcionaisModelo sets up a SelRegistro picker over the optionals catalogued for the
 * model and preselects the ones already stored. Each record is encoded as "pub?description?code",
 * with ';' between records. AlteraVeiAvaliacaoOpcional and AtualizaTransacao read such a string
 * back, delete the existing rows and insert one row per record, taking the code from a field of
 * that record. ObterVeiAvaliacaoOpcional supplies the stored rows used for preselection.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoOpcionalModulo : BaseModulo
    {
        public SelRegistro SelRegistroOpcionaisModelo(SelRegistroOpcionaisModeloRequest pFiltro, bool multiplaEscolha = true)
        {
            // Empresa and Modelo are written into the text, with single quotes in Modelo doubled
            // so the literal stays closed. A null Modelo becomes ''. The column order matches
            // Colunas and the preselection format below.
            var cmdText = $@"select OPCIONAL_PUB OpcionalPub, DES_OPCIONAL DesOpcional, o.OPCIONAL Opcional
                   from vei_opcional_modelo m, vei_opcional o
                   where m.EMPRESA  = {pFiltro.Empresa}
                   and m.MODELO   = '{pFiltro.Modelo?.Replace("'", "''")}'
                   and m.OPCIONAL = o.OPCIONAL
                   order by m.OPCIONAL_PUB, o.DES_OPCIONAL, m.MODELO ";
            
            var selRegistro = new SelRegistro();
            // The key is numeric. Fields are separated by '?' and records by ';', the same
            // separators the write methods split on.
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "";
            selRegistro.fSeparadorCampo = "?";
            selRegistro.fSeparadorRegistro = ";";
            selRegistro.fCommandText = cmdText;
            selRegistro.Colunas = new string[] { "Cód.Fábrica", "Descrição", "Código" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;


            var opcionaisModeloSel = ObterVeiAvaliacaoOpcional(pFiltro.Empresa, pFiltro.Avaliacao, pFiltro.Modelo);
            
            // The preselection is rebuilt from the stored rows and replaces whatever
            // pFiltro.Selecionados held. Example: a stored row with pub X, description Y and code
            // 17 becomes "X?Y?17".
            selRegistro.fSelecionados = string.Join(";",
                opcionaisModeloSel.Select(m => $"{m.OpcionalPub}?{m.DesOpcional}?{m.Opcional}"));
            
            // execute is called last, after every setting, including the selection, is in place.
            selRegistro.execute();

            return selRegistro;

        }

        public List<AvaliacaoOpcionalModel> ObterVeiAvaliacaoOpcional(int empresa, int avaliacao, string modelo)
        {
            // The inner joins drop stored rows whose optional is no longer listed for the model in
            // VEI_OPCIONAL_MODELO or no longer exists in VEI_OPCIONAL.
            string cmdText = @"select VAO.EMPRESA Empresa, VAO.AVALIACAO Avaliacao, VAO.MODELO Modelo, VOM.OPCIONAL_PUB OpcionalPub, VOP.DES_OPCIONAL DesOpcional, VOM.OPCIONAL Opcional
                     from VEI_AVALIACAO_OPCIONAL VAO 
                    inner join VEI_OPCIONAL_MODELO VOM on (VAO.EMPRESA = VOM.EMPRESA and  
                                                          VAO.MODELO = VOM.MODELO and 
                                                          VAO.OPCIONAL = VOM.OPCIONAL) 
                   inner join VEI_OPCIONAL  VOP on (VAO.OPCIONAL = VOP.OPCIONAL)
                   where VAO.EMPRESA = :empresa
                     and VAO.AVALIACAO = :avaliacao
                     and VAO.MODELO = :modelo ";

            return DbContext.ObterLista<AvaliacaoOpcionalModel>(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao,
                modelo = modelo
            });
        }

        public void AlteraVeiAvaliacaoOpcional(SelRegistroOpcionaisModeloRequest request)
        {
            // The delete is limited to this model, so rows the evaluation holds for other models
            // stay.
            ExcluiVeiAvaliacaoOpcional(request.Empresa, request.Avaliacao, request.Modelo);

            // RemoveEmptyEntries drops empty pieces, such as the one after a trailing ';'. Taking
            // the last '?' field makes "X?Y?17" and a bare "17" both give 17.
            var opcionais = request.Selecionados.Split(";", StringSplitOptions.RemoveEmptyEntries);
            foreach (var opcional in opcionais)
            {
                var campos = opcional.Split("?");
                CriaVeiAvaliacaoOpcional(new VeiAvaliacaoOpcionalModel {
                    Empresa = request.Empresa,
                    Avaliacao = request.Avaliacao,
                    Modelo = request.Modelo,
                    Opcional = campos[campos.Length - 1].ToInt()
                });
            }
        }

        public void CriaVeiAvaliacaoOpcional(VeiAvaliacaoOpcionalModel registro)
        {
            string cmdText = @"INSERT INTO VEI_AVALIACAO_OPCIONAL (
					EMPRESA,
					AVALIACAO,
					MODELO,
					OPCIONAL)
					VALUES (
					:Empresa,
					:Avaliacao,
					:Modelo,
					:Opcional)";

            DbContext.Execute(cmdText, registro);
        }

        public void ExcluiVeiAvaliacaoOpcional(int empresa, int avaliacao, string modelo)
        {
            string cmdText = @"DELETE FROM VEI_AVALIACAO_OPCIONAL WHERE EMPRESA = :empresa
					AND AVALIACAO = :avaliacao
					AND MODELO = :modelo ";

            DbContext.Execute(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao,
                modelo = modelo
            });
        }

        public void AtualizaTransacao(AvaliacaoOpcional dadosOpcional, VeiAvaliacaoModelCompleta dadosOrigem, int avaliacao)
        {
            // When NaoAlterarOpcional is true, the stored rows are left untouched.
            if (dadosOpcional.NaoAlterarOpcional)
            {
                return;
            }

            // Unlike ExcluiVeiAvaliacaoOpcional, this delete is not limited by model, so it clears
            // the evaluation's rows for every model. It runs even when Modelo or the selection is
            // empty.
            var sqlDel = @"delete from VEI_AVALIACAO_OPCIONAL 
                               where EMPRESA = :Empresa
                               and AVALIACAO = :avaliacao";
            DbContext.Execute(sqlDel, new
            {
                Empresa = dadosOrigem.Empresa,
                avaliacao = avaliacao
            });

            if (!string.IsNullOrEmpty(dadosOrigem.Modelo) && !string.IsNullOrEmpty(dadosOpcional.SelRegistroOpcional))
            {
                var opcionais = dadosOpcional.SelRegistroOpcional.Split(";");
                foreach (var opcional in opcionais)
                {
                    string OpcionalInt = opcional;
                    // A record that contains '?' contributes its third field, and a record without
                    // '?' is used whole. Example: "X?Y?17" gives "17", and "17" gives "17".
                    if (opcional.Split("?").Length > 1)
                        OpcionalInt = opcional.Split("?")[2];

                    CriaVeiAvaliacaoOpcional(new VeiAvaliacaoOpcionalModel
                    {
                        Empresa = dadosOrigem.Empresa,
                        Avaliacao = avaliacao,
                        Modelo = dadosOrigem.Modelo,
                        Opcional = OpcionalInt.ToInt()
                    });
                }

            }
        }

    }
}
