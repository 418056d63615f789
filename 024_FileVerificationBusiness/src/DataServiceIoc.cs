/*
 * Builds one static Autofac container that maps each data-service interface to its concrete class,
 * then hands out instances through a generic lookup. InitDataService must run before
 * GetDataService, because until then the container field is null and the lookup fails with a
 * NullReferenceException. Calling InitDataService again builds a new container and replaces the
 * old one.
 */
using Autofac;

using FileVerification.Common;
using FileVerification.IDataService;

namespace FileVerification.Business
{
    public class DataServiceIoc
    {
        #region 数据层实体生命周期

        //数据容器
        private static IContainer _Container;


        /// <summary>
        /// 初始化数据层的实体
        /// </summary>
        public static void InitDataService()
        {
            var containerBuilder = new ContainerBuilder();

            //配置信息服务
            containerBuilder.RegisterType<DataService.ConfigInfoService>().As<IConfigInfoService>();

            //基础数据读取服务类
            containerBuilder.RegisterType<DataService.BaseDataReadService>().As<IBaseDataReadService>();

            //基础数据写服务类
            containerBuilder.RegisterType<DataService.BaseDataWriteService>().As<IBaseDataWriteService>();

            //第三方评估数据服务
            containerBuilder.RegisterType<DataService.EvaluateDataService>().As<IEvaluateDataService>();

            //附件文件服务
            containerBuilder.RegisterType<DataService.AttachmentFileService>().As<IAttachmentFileService>();

            //模板服务
            containerBuilder.RegisterType<DataService.TemplateService>().As<ITemplateService>();

            //文档查询历史服务
            containerBuilder.RegisterType<DataService.DataHistoryService>().As<IDataHistoryService>();

            // These registrations use Autofac's default lifetime, so each Resolve call creates a
            // new instance of the service.
            _Container = containerBuilder.Build();
           
        }

        
        /// <summary>
        /// 获取数据层的服务实体
        /// </summary>
        /// <typeparam name="T">数据服务的接口类型</typeparam>
        /// <returns>数据服务的实体</returns>
        public static T GetDataService<T>()
        {
            // Asking for an interface that was not registered above makes Autofac throw a
            // ComponentNotRegisteredException.
            return _Container.Resolve<T>();
        }
        #endregion
    }

}
