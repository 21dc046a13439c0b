using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace Melvato.Net.PCS
{
    /// <summary>
    /// アプリケーション構成ファイルではなく、指定の構成ファイル（ncnet.dll.config など）の
    /// system.serviceModel/client のエンドポイント定義からチャネルを作成するチャネルファクトリ
    /// </summary>
    /// <typeparam name="T">チャネルの型</typeparam>
    internal class NcCustomChannelFactory<T> : ChannelFactory<T>
    {
        private readonly string configurationPath;
        private readonly string endpointConfigurationName;

        /// <param name="endpointConfigurationName">エンドポイント名</param>
        /// <param name="configurationPath">構成ファイルのパス</param>
        public NcCustomChannelFactory(string endpointConfigurationName, string configurationPath)
            : base(typeof(T))
        {
            this.configurationPath = configurationPath;
            this.endpointConfigurationName = endpointConfigurationName;
            InitializeEndpoint(endpointConfigurationName, null);
        }

        /// <summary>
        /// 構成はエンドポイントの作成時に指定の構成ファイルから読むため、アプリケーション構成ファイルは参照しない
        /// </summary>
        protected override void ApplyConfiguration(string configurationName)
        {
        }

        protected override ServiceEndpoint CreateDescription()
        {
            ServiceEndpoint ep = base.CreateDescription();

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = configurationPath;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            ServiceModelSectionGroup group = ServiceModelSectionGroup.GetSectionGroup(config);
            if (group == null)
            {
                throw new InvalidOperationException(string.Format("system.serviceModel is not defined in {0}", configurationPath));
            }

            ChannelEndpointElement selected = null;
            foreach (ChannelEndpointElement element in group.Client.Endpoints)
            {
                if (element.Name == endpointConfigurationName)
                {
                    selected = element;
                    break;
                }
            }
            if (selected == null)
            {
                throw new InvalidOperationException(string.Format("Endpoint '{0}' is not defined in {1}", endpointConfigurationName, configurationPath));
            }

            if (ep.Binding == null)
            {
                ep.Binding = CreateBinding(selected.Binding, selected.BindingConfiguration, group);
            }
            if (ep.Address == null && selected.Address != null)
            {
                ep.Address = new EndpointAddress(selected.Address);
            }
            if (!string.IsNullOrEmpty(selected.BehaviorConfiguration))
            {
                foreach (EndpointBehaviorElement behaviorElement in group.Behaviors.EndpointBehaviors)
                {
                    if (behaviorElement.Name != selected.BehaviorConfiguration)
                    {
                        continue;
                    }
                    foreach (BehaviorExtensionElement extension in behaviorElement)
                    {
                        object behavior = extension.GetType().InvokeMember("CreateBehavior",
                            System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                            null, extension, null);
                        ep.Behaviors.Add((IEndpointBehavior)behavior);
                    }
                }
            }
            return ep;
        }

        private static Binding CreateBinding(string bindingName, string bindingConfiguration, ServiceModelSectionGroup group)
        {
            foreach (BindingCollectionElement collection in group.Bindings.BindingCollections)
            {
                if (collection.BindingName != bindingName)
                {
                    continue;
                }
                foreach (IBindingConfigurationElement element in collection.ConfiguredBindings)
                {
                    if (element.Name == bindingConfiguration)
                    {
                        Binding binding = (Binding)Activator.CreateInstance(collection.BindingType);
                        element.ApplyConfiguration(binding);
                        return binding;
                    }
                }
                return (Binding)Activator.CreateInstance(collection.BindingType);
            }
            throw new InvalidOperationException(string.Format("Binding '{0}' is not supported", bindingName));
        }
    }
}
