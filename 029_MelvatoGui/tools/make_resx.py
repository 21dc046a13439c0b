#!/usr/bin/env python3
"""Writes the plain .resx files of Melvato.Gui (029): Properties/Resources.resx and one per form.
Images are blank placeholders of the right kind (transparent 16x16 PNG bitmaps, 32bpp icons, a cursor file as
byte[], ImageListStreamers of blank 16x16 images); strings are plain English text; layout values are plain.
Run from the part folder: python3 tools/make_resx.py"""
import base64, os, struct, zlib

DRAWING = 'System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a'
FORMS = 'System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'
MSCORLIB = 'mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'

def png(w=16, h=16):
    raw = b''.join(b'\x00' + b'\x00\x00\x00\x00' * w for _ in range(h))
    def chunk(t, d): return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d) & 0xffffffff)
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))

def ico(kind=1, w=16, h=16):
    # kind 1 = icon, 2 = cursor (hotspot 0,0); one 32bpp image, all transparent
    img = struct.pack('<IiiHHIIiiII', 40, w, h * 2, 1, 32, 0, w * h * 4, 0, 0, 0, 0) \
        + b'\x00' * (w * h * 4) + b'\x00' * (((w + 31) // 32) * 4 * h)
    p1, p2 = (1, 32) if kind == 1 else (0, 0)
    return struct.pack('<HHH', 0, kind, 1) + struct.pack('<BBBBHHII', w, h, 0, 0, p1, p2, len(img), 22) + img

def bf_header():
    return b'\x00' + struct.pack('<iiii', 1, -1, 1, 0)

def lps(b):
    n, out = len(b), bytearray()
    while True:
        c, n = n & 0x7f, n >> 7
        out.append(c | (0x80 if n else 0))
        if not n: return bytes(out) + b

def bf_bytes(data):
    # BinaryFormatter stream of a byte[] (read back as byte[] by the resource reader)
    return bf_header() + b'\x0f' + struct.pack('<ii', 1, len(data)) + b'\x02' + data + b'\x0b'

def image_list_data(n, w=16, h=16):
    # ImageListStreamer "Data": "MSFt" + byte-pair RLE of (IL header, BMP of the image strip)
    cols = 4; rows = max(1, (n + cols - 1) // cols)
    bits = b'\x00' * (cols * w * rows * h * 4)
    bih = struct.pack('<IiiHHIIiiII', 40, cols * w, rows * h, 1, 32, 0, len(bits), 0, 0, 0, 0)
    bfh = struct.pack('<2sIHHI', b'BM', 14 + len(bih), 0, 0, 14 + len(bih))  # reader: length = bfSize + biSizeImage
    head = struct.pack('<2sHHHHHHIH4h', b'IL', 0x101, n, n, cols, w, h, 0xFFFFFFFF, 0x20, -1, -1, -1, -1)
    raw, rle, i = head + bfh + bih + bits, bytearray(), 0
    while i < len(raw):
        j = i
        while j < len(raw) and j - i < 255 and raw[j] == raw[i]: j += 1
        rle += bytes([j - i, raw[i]]); i = j
    return b'MSFt' + bytes(rle)

def bf_image_list(n):
    asm = ('System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089').encode()
    data = image_list_data(n)
    return (bf_header() + b'\x0c' + struct.pack('<i', 2) + lps(asm)
            + b'\x05' + struct.pack('<i', 1) + lps(b'System.Windows.Forms.ImageListStreamer') + struct.pack('<i', 1)
            + lps(b'Data') + b'\x07\x02' + struct.pack('<i', 2) + b'\x09' + struct.pack('<i', 3)
            + b'\x0f' + struct.pack('<ii', 3, len(data)) + b'\x02' + data + b'\x0b')

# value makers: (type or None, mimetype or None, text)
def S(t): return (None, None, t)
def P(x, y): return ('System.Drawing.Point, ' + DRAWING, None, '%d, %d' % (x, y))
def Z(w, h): return ('System.Drawing.Size, ' + DRAWING, None, '%d, %d' % (w, h))
def B(v): return ('System.Boolean, ' + MSCORLIB, None, 'True' if v else 'False')
def I(v): return ('System.Int32, ' + MSCORLIB, None, str(v))
def E(t, v): return ('System.Windows.Forms.%s, %s' % (t, FORMS), None, v)
def PAD(a, b, c, d): return ('System.Windows.Forms.Padding, ' + FORMS, None, '%d, %d, %d, %d' % (a, b, c, d))
def BMP(): return ('System.Drawing.Bitmap, ' + DRAWING, 'application/x-microsoft.net.object.bytearray.base64', base64.b64encode(png()).decode())
def ICO(): return ('System.Drawing.Icon, ' + DRAWING, 'application/x-microsoft.net.object.bytearray.base64', base64.b64encode(ico()).decode())
def CUR(): return (None, 'application/x-microsoft.net.object.binary.base64', base64.b64encode(bf_bytes(ico(2))).decode())
def ILS(n): return (None, 'application/x-microsoft.net.object.binary.base64', base64.b64encode(bf_image_list(n)).decode())

HEAD = '''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="version"><value>2.0</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, %s</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, %s</value></resheader>
''' % (FORMS, FORMS)

def esc(s): return s.replace('&', '&amp;').replace('<', '&lt;').replace('>', '&gt;')

def write(path, entries):
    out = [HEAD]
    for name, (typ, mime, text) in entries:
        attrs = ' xml:space="preserve"' if typ is None and mime is None else ''
        if typ: attrs += ' type="%s"' % typ
        if mime: attrs += ' mimetype="%s"' % mime
        out.append('  <data name="%s"%s><value>%s</value></data>\n' % (name, attrs, esc(text)))
    out.append('</root>\n')
    os.makedirs(os.path.dirname(path), exist_ok=True)
    open(path, 'w', encoding='utf-8').write(''.join(out))

def ctl(name, **kw):
    """Entries name.Prop for one control (keyword order kept)."""
    return [('%s.%s' % (name, k.replace('__', '.')), v) for k, v in kw.items()]


# Properties/Resources.resx: what Properties/Resources.Designer.cs reads
RESOURCES = [(n, BMP()) for n in (
    'ActivePhase', 'Button_Back', 'Button_Bottom', 'Button_Config', 'Button_Down', 'Button_Expand', 'Button_First',
    'Button_Last', 'Button_Next', 'Button_Shrink', 'Button_Top', 'Button_Up', 'Cancel', 'Complete', 'Direction_Bottom',
    'Direction_Left', 'Direction_Right', 'Direction_Top', 'Group_Collapsed', 'Group_Expanded', 'NoActivePhase', 'NotRun',
    'Panel_shadow_bottom', 'Panel_shadow_bottomleft', 'Panel_shadow_bottomright', 'Panel_shadow_right',
    'Panel_shadow_upperright', 'Processing', 'Run', 'Running')]
RESOURCES += [('Button_Cancel', ICO()), ('Button_OK', ICO()), ('SpinnerCursor', CUR()), ('WaitCursor', CUR())]
RESOURCES.sort()

TOP, BOTTOM, FILL, LEFT, RIGHT = (E('DockStyle', v) for v in ('Top', 'Bottom', 'Fill', 'Left', 'Right'))
ANCHOR_BR = E('AnchorStyles', 'Bottom, Right')
ANCHOR_ALL = E('AnchorStyles', 'Top, Bottom, Left, Right')
ANCHOR_TLR = E('AnchorStyles', 'Top, Left, Right')

FORMS_RESX = {}

FORMS_RESX['Dialog/NgMessageDialog.resx'] = (
    ctl('splitContainer', Dock=FILL, Location=P(0, 0), Orientation=E('Orientation', 'Horizontal'), Size=Z(344, 121),
        SplitterDistance=I(80), TabIndex=I(0))
    + ctl('splitContainer.Panel1', AutoScroll=B(False))
    + ctl('splitContainer.Panel2', AutoScroll=B(False))
    + ctl('messagePanel', Dock=FILL, Location=P(0, 0), Padding=PAD(0, 0, 0, 0), Size=Z(344, 80), TabIndex=I(0))
    + ctl('textMessage', AutoSize=B(True), Location=P(56, 20), Size=Z(0, 12), TabIndex=I(0))
    + ctl('pictureIcon', Location=P(12, 12), Size=Z(32, 32), SizeMode=E('PictureBoxSizeMode', 'CenterImage'), TabIndex=I(1))
    + ctl('buttonToggle', Appearance=E('Appearance', 'Button'), Location=P(8, 6), Size=Z(90, 26),
          TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(1), Visible=B(False), Enabled=B(False))
    + [('imgToggle.ImageStream', ILS(1))]
    + ctl('buttonPanel', Anchor=E('AnchorStyles', 'Top, Right'), AutoSize=B(True), AutoSizeMode=E('AutoSizeMode', 'GrowAndShrink'),
          FlowDirection=E('FlowDirection', 'RightToLeft'), Location=P(2, 4), Size=Z(340, 32), TabIndex=I(0))
    + ctl('buttonCancel', Size=Z(80, 26), Text=S('Cancel'), TabIndex=I(0))
    + ctl('buttonOK', Size=Z(80, 26), Text=S('OK'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(1))
    + ctl('buttonNo', Size=Z(80, 26), Text=S('No'), TabIndex=I(2))
    + ctl('buttonYes', Size=Z(80, 26), Text=S('Yes'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(3))
    + ctl('$this', AutoScaleDimensions=('System.Drawing.SizeF, ' + DRAWING, None, '6, 12'), ClientSize=Z(344, 121),
          StartPosition=E('FormStartPosition', 'CenterScreen'), Text=S('Message')))

FORMS_RESX['Dialog/NgDuringProcessingDialog.resx'] = (
    ctl('labelProcessing', Location=P(56, 20), Size=Z(260, 24), Text=S('Processing...'), TabIndex=I(0))
    + ctl('pictureBox2', Image=BMP(), Location=P(12, 14), Size=Z(34, 34), SizeMode=E('PictureBoxSizeMode', 'CenterImage'),
          TabIndex=I(1))
    + ctl('$this', ClientSize=Z(330, 64), StartPosition=E('FormStartPosition', 'CenterScreen'), Text=S('Processing')))

FORMS_RESX['Dialog/NgSelectUserDialog.resx'] = (
    ctl('lbAffiliation', AutoSize=B(True), Location=P(12, 9), Text=S('Affiliation'), TabIndex=I(0))
    + ctl('listBoxAffiliation', Location=P(12, 26), Size=Z(180, 220), TabIndex=I(1))
    + ctl('lbUserName', AutoSize=B(True), Location=P(204, 9), Text=S('User name'), TabIndex=I(2))
    + ctl('listBoxUserName', Location=P(204, 26), Size=Z(220, 220), TabIndex=I(3))
    + ctl('btnOk', Location=P(262, 258), Size=Z(78, 26), Text=S('OK'), TabIndex=I(4))
    + ctl('btnCancel', Location=P(346, 258), Size=Z(78, 26), Text=S('Cancel'), TabIndex=I(5))
    + ctl('$this', ClientSize=Z(436, 296), StartPosition=E('FormStartPosition', 'CenterParent'), Text=S('Select user')))

FORMS_RESX['CompoundPart/NgGroupTreeView.resx'] = (
    ctl('imageList1', ImageSize=Z(16, 16))
    + [('checkboxImageList.ImageStream', ILS(3))]
    + ctl('pnlSelectCategory', Dock=TOP, Location=P(0, 0), Size=Z(240, 52), TabIndex=I(0))
    + ctl('categoryLabel', AutoSize=B(True), Location=P(3, 6), Text=S('Category'), TabIndex=I(0))
    + ctl('categoryCombobox', Anchor=ANCHOR_TLR, Location=P(64, 3), Size=Z(173, 20), TabIndex=I(1))
    + ctl('displaySubGroupMachineCheckBox', AutoSize=B(True), Location=P(3, 30), Text=S('Include sub groups'), TabIndex=I(2))
    + ctl('groupTreeViewer', Dock=FILL, Location=P(0, 52), Size=Z(240, 248), TabIndex=I(1))
    + ctl('$this', Size=Z(240, 300)))

FORMS_RESX['CompoundPart/DataGridViewAutoFilterOptionForm.resx'] = (
    ctl('ngLabel1', AutoSize=B(True), Location=P(12, 9), Text=S('Show rows where:'), TabIndex=I(0))
    + ctl('ngLabel2', AutoSize=B(True), Location=P(12, 26), Text=S('Column'), TabIndex=I(1))
    + ctl('GroupBox', Location=P(12, 44), Size=Z(400, 110), TabIndex=I(2))
    + ctl('FormulaExpression1', Location=P(8, 16), Size=Z(150, 20), TabIndex=I(0))
    + ctl('Column1', Location=P(166, 16), Size=Z(226, 20), TabIndex=I(1))
    + ctl('AndSelect', AutoSize=B(True), Location=P(8, 46), Text=S('And'), TabIndex=I(2))
    + ctl('OrSelect', AutoSize=B(True), Location=P(70, 46), Text=S('Or'), TabIndex=I(3))
    + ctl('FormulaExpression2', Location=P(8, 76), Size=Z(150, 20), TabIndex=I(4))
    + ctl('Column2', Location=P(166, 76), Size=Z(226, 20), TabIndex=I(5))
    + ctl('OkButton', Location=P(250, 164), Size=Z(78, 26), Text=S('OK'), TabIndex=I(3))
    + ctl('QuitButton', Location=P(334, 164), Size=Z(78, 26), Text=S('Cancel'), TabIndex=I(4))
    + ctl('$this', ClientSize=Z(424, 202), StartPosition=E('FormStartPosition', 'CenterParent'), Text=S('Custom filter')))

FORMS_RESX['WizardDialog/WsConfirmationPanel.resx'] = (
    ctl('panel1', Dock=TOP, Location=P(0, 0), Size=Z(480, 52), TabIndex=I(0))
    + ctl('ngLabel1', Dock=FILL, Text=S('Confirm the settings below, then press Run.'), TabIndex=I(0))
    + ctl('textDescription', Dock=FILL, Multiline=B(True), ScrollBars=E('ScrollBars', 'Vertical'), TabIndex=I(1))
    + ctl('panel2', Dock=BOTTOM, Size=Z(480, 40), TabIndex=I(2))
    + ctl('$this', Size=Z(480, 320)))

FORMS_RESX['WizardDialog/WsProcessingPanel.resx'] = (
    ctl('panel1', Dock=TOP, Location=P(0, 0), Size=Z(480, 52), TabIndex=I(0))
    + ctl('ngLabel1', Dock=FILL, Text=S('Processing. Please wait.'), TabIndex=I(0))
    + ctl('flowLayoutPanel1', Dock=FILL, FlowDirection=E('FlowDirection', 'TopDown'), TabIndex=I(1))
    + ctl('labelProcessing', AutoSize=B(True), Text=S('Processing...'), TabIndex=I(0))
    + ctl('ngLabel2', AutoSize=B(True), Text=S(''), TabIndex=I(1))
    + ctl('pbProcessing', Size=Z(440, 20), TabIndex=I(2))
    + ctl('panel2', Dock=BOTTOM, Size=Z(480, 40), TabIndex=I(2))
    + ctl('$this', Size=Z(480, 320)))

FORMS_RESX['WizardDialog/WsCompletionPanel.resx'] = (
    ctl('flowLayoutPanel1', Dock=TOP, Location=P(0, 0), Size=Z(480, 52), TabIndex=I(0))
    + ctl('pictureIcon', Size=Z(32, 32), TabIndex=I(0))
    + ctl('labelMessage', AutoSize=B(True), Text=S('Completed.'), TabIndex=I(1))
    + ctl('textDetailMessage', Dock=FILL, Multiline=B(True), ScrollBars=E('ScrollBars', 'Vertical'), TabIndex=I(1))
    + ctl('panel3', Dock=BOTTOM, Size=Z(480, 40), TabIndex=I(2))
    + ctl('$this', Size=Z(480, 320)))

FORMS_RESX['WizardDialog/NgWizardDialog.resx'] = (
    ctl('scBase', Dock=FILL, Orientation=E('Orientation', 'Horizontal'), Size=Z(640, 440), SplitterDistance=I(70), TabIndex=I(0))
    + ctl('tableLayoutPanel1', ColumnCount=I(1), RowCount=I(2), Dock=FILL, TabIndex=I(0))
    + ctl('panel1', Dock=FILL, TabIndex=I(0))
    + ctl('labelWizardTitle', Dock=FILL, Text=S('Wizard'), TabIndex=I(0))
    + ctl('panel2', Dock=FILL, TabIndex=I(1))
    + ctl('tableLayoutPanel2', ColumnCount=I(2), RowCount=I(2), Dock=FILL, TabIndex=I(0))
    + ctl('panel3', Dock=FILL, TabIndex=I(0))
    + ctl('labelStepTitle', Dock=FILL, Text=S(''), TabIndex=I(0))
    + ctl('panel4', Dock=FILL, TabIndex=I(1))
    + ctl('labelStepComment', Dock=FILL, Text=S(''), TabIndex=I(0))
    + ctl('scMiddle', Dock=FILL, Orientation=E('Orientation', 'Horizontal'), Size=Z(640, 366), SplitterDistance=I(320), TabIndex=I(0))
    + ctl('scCenter', Dock=FILL, Size=Z(640, 320), SplitterDistance=I(150), TabIndex=I(0))
    + ctl('panelProgressSide', Dock=FILL, FlowDirection=E('FlowDirection', 'TopDown'), TabIndex=I(0))
    + ctl('btmSideNorm', FlatStyle=E('FlatStyle', 'Flat'), ImageAlign=E('ContentAlignment', 'MiddleLeft'), Size=Z(140, 24),
          TextAlign=E('ContentAlignment', 'MiddleLeft'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(0))
    + ctl('btmSideNormActive', FlatStyle=E('FlatStyle', 'Flat'), ImageAlign=E('ContentAlignment', 'MiddleLeft'), Size=Z(140, 24),
          TextAlign=E('ContentAlignment', 'MiddleLeft'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'),
          TabIndex=I(1), Visible=B(False))
    + ctl('panelBottom', Dock=FILL, FlowDirection=E('FlowDirection', 'RightToLeft'), TabIndex=I(0))
    + ctl('btmCancel', Size=Z(88, 26), Text=S('Cancel'), TabIndex=I(0))
    + ctl('btmFinish', Size=Z(88, 26), Text=S('Finish'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(1))
    + ctl('btmProcessing', Size=Z(88, 26), Text=S('Run'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(2))
    + ctl('btmNext', Size=Z(88, 26), Text=S('Next'), TextImageRelation=E('TextImageRelation', 'TextBeforeImage'), TabIndex=I(3))
    + ctl('btmPrev', Size=Z(88, 26), Text=S('Back'), TextImageRelation=E('TextImageRelation', 'ImageBeforeText'), TabIndex=I(4))
    + ctl('$this', ClientSize=Z(640, 440), StartPosition=E('FormStartPosition', 'CenterScreen'), Text=S('Wizard')))


if __name__ == '__main__':
    here = os.path.dirname(os.path.abspath(__file__))
    write(os.path.join(here, '..', 'src', 'Properties', 'Resources.resx'), RESOURCES)
    for rel, entries in FORMS_RESX.items():
        write(os.path.join(here, '..', 'src', rel), entries)
