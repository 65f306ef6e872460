/*
 * Builds the sub-order PDF for a service order. GerarRelatorio calls PopulaDataSet, which loads
 * the sub-order rows and the mechanic rows from OfiOrdemServicoModulo. It stamps company names and
 * the current user onto each sub-order row and turns each row's CodBarras into a CODE128 PNG
 * encoded as Base64. Once both lists are built, it saves the barcodes through OfiServicoOSModulo
 * and then inserts both lists into the dataset that RelatoriosModulo renders. Any failure is
 * rethrown as a BeltaroException carrying the original message.
 */
using AspNetCore.Reporting;
using BarcodeLib;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioSubOrdemModulo : BaseModulo
    {

        private readonly string NOME_RELATORIO = "RelatorioSubOrdem";
        private readonly OfiServicoOSModulo OfiServicoOSModulo;
        private readonly OfiOrdemServicoModulo OfiOrdemServicoModulo;
        /// <summary>
        /// Created once in the constructor and shared by every PopulaDataSet call on this instance.
        /// </summary>
        private RelOrdemServicoSubOrdemDS DataSet;

        public RelatorioSubOrdemModulo() : this(null)
        {
        }

        public RelatorioSubOrdemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Both helper modules get this instance's DbContext, so their queries run on the same
            // context.
            OfiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            OfiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            DataSet = new RelOrdemServicoSubOrdemDS();
        }

        public byte[] GerarRelatorio(RelOrdemServicoSubOrdemRequest model)
        {
            // Fills the dataset first; an exception there means no PDF is rendered.
            PopulaDataSet(model);
            
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }
        
        public void PopulaDataSet(RelOrdemServicoSubOrdemRequest model)
        {
            List<object> ListaSubOrdem = new List<object>();
            List<object> ListaSubOrdemMecanico = new List<object>();

            try
            {
                List<RelOrdemServicoSubOrdemModel> DadosRelatorio = OfiOrdemServicoModulo.GetRelatorioOrdemServicoSubOrdem(model.Empresa, model.Revenda, model.NroOs, model.TipoRelSubOrdemIndex);

                // This BeltaroException is caught below, and its text ends up as the detail of the
                // generic sub-order error.
                if (DadosRelatorio.Count == 0)
                    throw new BeltaroException("Não existem Serviços novos para a geração do relatório de Sub Ordem.");

                Barcode BarCode = new Barcode();

                var NomeRazaoSocial = new GerRevendaModulo();
                var Razao = NomeRazaoSocial.RetornaRazaoSocial(model.Empresa, model.Revenda);
                var Fantasia = new GerRevendaModulo().RetornaNomeFantasia(model.Empresa, model.Revenda);

                UsuariosModulo UserName = new UsuariosModulo();
                var NameUser = new System.Data.DataSet();
                var Nome = UserName.ObterUsuarioNome().Tables[0].Rows[0]["NOME"].ToString();

                #region Rel SubOrdem
                foreach (var item in DadosRelatorio)
                {
                    item.RazaoSocial = Razao;
                    item.NomeFantasia = Fantasia;
                    item.UserName = Nome;

                    // Each row's CodBarras becomes a CODE128 image, which is then stored on the
                    // row as a Base64 PNG string.
                    Image BarCodeImag = BarCode.Encode(TYPE.CODE128, item.CodBarras);

                    item.ImagemCB = CNPUtilsInfra.ImageToBase64(BarCodeImag, ImageFormat.Png);

                    ListaSubOrdem.Add(item);
                }

                #endregion

                #region Rel Mecanico
                // Mechanic rows use the same order and report-type arguments; an empty list here
                // raises no error.
                List<RelOrdemServicoSubOrdemMecanicosModel> DadosMecanico = OfiOrdemServicoModulo.GetRelatorioOrdemServicoSubOrdemMecanicos(model.Empresa, model.Revenda, model.NroOs, model.TipoRelSubOrdemIndex);

                foreach (var item in DadosMecanico)
                {
                    Image BarCodeImag = BarCode.Encode(TYPE.CODE128, item.CodBarras);
                    item.ImagemCB = CNPUtilsInfra.ImageToBase64(BarCodeImag, ImageFormat.Png);
                    ListaSubOrdemMecanico.Add(item);
                }
                #endregion

                // Runs only after every barcode has been encoded, so an exception earlier skips
                // this database update.
                OfiServicoOSModulo.UpdateOfiServicoOsCodBarras(DadosRelatorio, model.Empresa, model.Revenda);

                GerenciadorDataSet.Insere(DataSet.DadosRelatorio, ListaSubOrdem.ToArray());
                GerenciadorDataSet.Insere(DataSet.DadosMecanico, ListaSubOrdemMecanico.ToArray());
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, so the inner exception's type and stack trace are not
                // passed on.
                throw new BeltaroException("Erro na geração do relatório da Sub Ordem.", ex.Message);
            }           
        }


    }
}
