#!/usr/bin/env python3
# usage: python3 tools/make_resx.py src   (from 016_*/): rewrites the plain .resx of the 016 forms
# writes plain .resx files for the 016 forms: strings plain, layout as Point/Size/Int32
import sys, os
from xml.sax.saxutils import escape
D='System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a'
M='mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'
HEAD='''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="version"><value>2.0</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
'''
def write(path, size, title, controls, strings={}):
    out=[HEAD]
    for i,(n,x,y,w,h,t) in enumerate(controls):
        out.append('  <data name="%s.Location" type="System.Drawing.Point, %s"><value>%d, %d</value></data>\n'%(n,D,x,y))
        out.append('  <data name="%s.Size" type="System.Drawing.Size, %s"><value>%d, %d</value></data>\n'%(n,D,w,h))
        out.append('  <data name="%s.TabIndex" type="System.Int32, %s"><value>%d</value></data>\n'%(n,M,i))
        if t is not None:
            out.append('  <data name="%s.Text" xml:space="preserve"><value>%s</value></data>\n'%(n,escape(t)))
    for k,v in strings.items():
        out.append('  <data name="%s" xml:space="preserve"><value>%s</value></data>\n'%(k,escape(v)))
    out.append('  <data name="$this.ClientSize" type="System.Drawing.Size, %s"><value>%d, %d</value></data>\n'%(D,size[0],size[1]))
    out.append('  <data name="$this.Text" xml:space="preserve"><value>%s</value></data>\n'%escape(title))
    out.append('</root>\n')
    open(path,'w',encoding='utf-8').write(''.join(out))
S=sys.argv[1]
write(S+'/ChangeAssetNoDialog.resx',(360,130),'Change asset number',[
 ('ngLblAssetNo',12,15,100,20,'Asset number:'),('ngTxtAssetNo',115,12,230,20,None),
 ('ngLblNote',12,42,336,36,'Enter the new asset number.'),('ngOk',184,92,80,26,'OK'),('ngCancel',270,92,80,26,'Cancel')])
write(S+'/AdminAccountDialog.resx',(360,130),'Administrator account',[
 ('ngLblAccount',12,15,100,20,'Account:'),('ngTxtAccount',115,12,230,20,None),
 ('ngLblPassword',12,45,100,20,'Password:'),('ngTxtPassword',115,42,230,20,None),
 ('ngOk',184,92,80,26,'OK'),('ngCancel',270,92,80,26,'Cancel')])
write(S+'/UploadResultDialog.resx',(760,420),'Send check results',[
 ('lblTop',12,9,736,20,'Check the machines whose results are to be sent to the management server.'),
 ('dataGridView',12,34,736,336,None),('btnUpload',582,382,80,26,'Send'),('btnClose',668,382,80,26,'Close')],
 {'msgNoTarget':'No checked machine with a check result is selected.','msgUploading':'Sending the check results...',
  'msgUploaded':'The check results were sent.','msgUploadFailed':'Some check results could not be sent. See the status column.',
  'status0':'Sent','status1':'Asset number not registered','status2':'Not overwritten (online check present)',
  'status3':'Upload failed','status4':'Inventory upload failed','status5':'Software upload failed',
  'status6':'Inventory and software upload failed','status-1':'Error'})
write(S+'/OfflineMenuForm.resx',(420,330),'Offline security check',[
 ('grpSecurityCheck',12,12,396,70,'Security check'),('btnSecurityCheck',10,22,120,34,'Check'),
 ('lblSecurityCheck',140,22,246,40,'Checks a machine and shows the result.'),
 ('grpUploadResult',12,90,396,70,'Send results'),('btnUploadResult',10,22,120,34,'Send'),
 ('lblUploadResult',140,22,246,40,'Sends the check results to the management server.'),
 ('btnCancel',328,290,80,26,'Exit'),('grpProductInfo',12,168,396,110,''),
 ('lbCopyright',140,60,246,20,''),('lbProductNameAndVersion',140,24,246,30,''),('picProductLogo',10,20,120,70,None)])
write(S+'/OfflineCheckDialog.resx',(640,520),'Security check',[
 ('lblTop',12,9,616,20,''),('grpTargetMachine',12,148,616,250,''),('dataGridView',10,20,596,190,None),
 ('btnView',440,216,80,26,'View'),('btnDelete',526,216,80,26,'Delete'),('grpProxySetting',12,404,616,60,'Proxy'),
 ('btnProxySetting',10,22,120,26,'Settings...'),('ngLblPolicyName',125,98,300,20,''),('labelProxySetting',160,430,460,20,''),
 ('btnCancel',548,484,80,26,'Cancel'),('btkOK',462,484,80,26,'OK'),('ngLblAssetNo',12,72,110,20,'Asset number:'),
 ('ngLblPolicyNameLbl',12,98,110,20,'Policy:'),('ngLblPolicyVersionLbl',12,122,110,20,'Policy version:'),
 ('ngLblPolicyVersion',125,122,300,20,''),('ngTxtAssetNo',125,69,200,20,None),('ngChkUseFunctinal',12,472,400,20,'Use extended functions'),
 ('lblDescription',12,32,616,32,'')])
