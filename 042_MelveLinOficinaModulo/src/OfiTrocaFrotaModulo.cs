/*
 * Serves fleet-replacement periodicity codes. One picker reads them from the internal table
 * REN_TABELA_INTERNA under identifier TROFRO, while another picker and the plain CRUD methods work
 * on OFI_TROCA_FROTA. ObterInputVisiveis decides from the dealership's brand whether the related
 * input is shown and with which label. The Selecionados property lets an instance act as the
 * filter passed to the picker methods, which read nothing else from it.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public class OfiTrocaFrotaModulo : BaseModulo
    {
        public string Selecionados { get; set; }

        /// <summary>
        /// The brand comes from GerRevendaModulo for the given company and dealership. Only NISS
        /// and RENA make the input visible, each with its own label; any other value, null
        /// included, yields visivel false with a null descricao.
        /// </summary>
        public object ObterInputVisiveis(int empresa, int revenda)
        {
            var ger = new GerRevendaModulo(empresa, revenda);
            string marca = ger.Marca;
            bool visivel = false;
            string dsc = null;

            if (marca == "NISS" || marca == "RENA") {
                visivel = true;
                if (marca == "RENA") dsc = "Periodicidade de Troca Renault";
                else dsc = "Periodicidade de Troca Drabetix";
            }

            return new { visivel = visivel, descricao = dsc };
        }

        public SelRegistro SelRegistroOfiTrocaFrota(OfiTrocaFrotaModulo pFiltro, bool fMultiplaEscolha)
        {
            string commandText = @"select CODIGO, DESCRICAO 
                            from REN_TABELA_INTERNA 
                                where IDENTIF = 'TROFRO' 
                                    order by CODIGO;";
            // The key field lists both column names separated by a semicolon, unlike the
            // single-column key of the Completo picker.
            SelRegistro sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Codigo;Descricao",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Codigo", "Descricao"},
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            sel.execute();

            return sel;
        }

        public SelRegistro SelRegistroOfiTrocaFrotaCompleto(OfiTrocaFrotaModulo pFiltro, bool fMultiplaEscolha)
        {
            // There is no ORDER BY here, so rows come back in whatever order the database returns.
            string commandText = @"select TROCA_FROTA, DESCRICAO 
                            from OFI_TROCA_FROTA";
            SelRegistro sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            sel.execute();

            return sel;
        }

        public List<OfiTrocaFrotaModel> GetOfiTrocaFrotas()
        {
            string comando = @"Select TROCA_FROTA as TrocaFrota, DESCRICAO as Descricao, TROCA_FROTA_RENAULT as  TrocaFrotaRenault
                            from OFI_TROCA_FROTA order by TROCA_FROTA";
            // An empty anonymous object is passed because the query has no parameters.
            return DbContext.ObterLista<OfiTrocaFrotaModel>(comando, new { });
        }

        public void SetOfiTrocaFrotas(OfiTrocaFrotaModel dadosOrigem)
        {
            string comando = "insert into OFI_TROCA_FROTA ( TROCA_FROTA , DESCRICAO, TROCA_FROTA_RENAULT) values (:TrocaFrota, :Descricao, :TrocaFrotaRenault)";
            DbContext.Execute(comando, dadosOrigem);

        }

        public void PutOfiTrocaFrotas(OfiTrocaFrotaModel dadosOrigem, string idTrocaFrota)
        {
            // The WHERE matches the old code held in idTrocaFrota while TROCA_FROTA is set from
            // the model, so one call can rename the key, for example from A to B.
            string comando = @"update OFI_TROCA_FROTA set DESCRICAO = :Descricao, TROCA_FROTA = :TrocaFrota, TROCA_FROTA_RENAULT = :TrocaFrotaRenault 
                            where TROCA_FROTA = :idTrocaFrota";
            DbContext.Execute(comando, new { dadosOrigem.Descricao, dadosOrigem.TrocaFrota, dadosOrigem.TrocaFrotaRenault, idTrocaFrota });
        }

        public void DeleteOfiTrocaFrotas(string codigo)
        {
            string comando = "delete from OFI_TROCA_FROTA where TROCA_FROTA = :codigo";
            DbContext.Execute(comando, new { codigo });
        }
    }
}
