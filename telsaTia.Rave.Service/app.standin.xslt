<?xml version="1.0" encoding="utf-8"?>
<!-- Makes the service's .config off Windows (see the csproj): app.config plus the autofac section that registers the
     stand-in for Windows file security and Active Directory (stubs/WindowsSecurity) as NtfsFileSystem, and the setting that
     names its directory's data file. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()" /></xsl:copy>
  </xsl:template>
  <xsl:template match="configSections">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
      <section name="autofac" type="Autofac.Configuration.SectionHandler, Autofac.Configuration" />
    </xsl:copy>
    <autofac>
      <components>
        <component type="telsaTia.Rave.WindowsSecurityStandIn.StandInNtfsStorageAdapter, telsaTia.Rave.WindowsSecurityStandIn" service="telsaTia.Rave.Contract.StorageAdapter.IStorageAdapter, telsaTia.Rave.Contract" name="NtfsFileSystem" />
      </components>
    </autofac>
    <appSettings>
      <add key="WindowsSecurityStandIn.DirectoryFile" value="directory.xml" />
    </appSettings>
  </xsl:template>
</xsl:stylesheet>
