-- Seed data for the tests (and a demo: ./start.sh tests/seed.sql).
insert into sorts(sort,typeid,state,listid) values('常用软件',1,2,1),('编程工具',1,2,2),('空的栏目',1,2,3),('编程文章',2,2,4),('空的文章栏目',2,2,5),('满的栏目',1,2,6),('隐藏栏目',1,1,7),('删除测试',1,1,8);
insert into type_sort(type_name,from_sortid) values('播放器',1),('压缩',1),('编辑器',2);
insert into type_sort(type_name,from_sortid) values('待删分类',8);
insert into type_sort(type_name,from_sortid) values('f1',6),('f2',6),('f3',6),('f4',6),('f5',6),('f6',6),('f7',6),('f8',6),('f9',6),('f10',6),('f11',6),('f12',6),('f13',6),('f14',6),('f15',6),('f16',6),('f17',6),('f18',6),('f19',6),('f20',6);
insert into soft(soft_names,from_type,typeid,from_sortid,addtime,soft_garde,downcount,softsize,iscmd) values
('播放器一号',    '播放器',1,1,'2026-01-01 10:00:00','3.gif',50,'1MB',1),
('播放器二号',    '播放器',1,1,'2026-01-02 10:00:00','3.gif',40,'2MB',0),
('播放器三号',    '播放器',1,1,'2026-01-03 10:00:00','3.gif',30,'3MB',0),
('播放器四号',    '播放器',1,1,'2026-01-04 10:00:00','3.gif',20,'4MB',0),
('播放器五号',    '播放器',1,1,'2026-01-05 10:00:00','3.gif',10,'5MB',0),
('播放器六号',    '播放器',1,1,'2026-01-06 10:00:00','3.gif',9,'6MB',0),
('播放器七号',    '播放器',1,1,'2026-01-07 10:00:00','3.gif',8,'7MB',0),
('压缩工具一号',  '压缩',2,1,'2026-01-08 10:00:00','4.gif',7,'1MB',0),
('压缩工具二号',  '压缩',2,1,'2026-01-09 10:00:00','4.gif',6,'1MB',0),
('压缩工具三号',  '压缩',2,1,'2026-01-10 10:00:00','4.gif',5,'1MB',0),
('压缩工具四号',  '压缩',2,1,'2026-01-11 10:00:00','4.gif',4,'1MB',0),
('最老的压缩工具','压缩',2,1,'2025-01-01 10:00:00','4.gif',3,'1MB',0),
('文本编辑器',    '编辑器',3,2,'2026-02-01 10:00:00','5.gif',100,'8MB',0);
insert into soft(soft_names,from_type,typeid,from_sortid,soft_garde,softsize) values('今天的编辑器','编辑器',3,2,'5.gif','9MB');
-- a nameless program under 待删分类 (id 4), left out of the side panel's totals
insert into soft(soft_names,from_type,typeid,from_sortid,addtime,soft_garde,softsize) values('','待删分类',4,8,'2026-01-01 10:00:00','1.gif','1MB');
insert into down_addr(dwon_addr,from_softid) values('http://downloads.invalid/player1.zip',1);
insert into article(article_name,article_body,addtime,difficulty,look_count,from_sortid,lastip,iscmd) values
('入门教程','第一行[b]粗体[/b]
第二行[url=http://docs.invalid/]文档[/url][color=red]红字[/color]','2026-03-01 10:00:00','1.gif',70,4,'',1),
('进阶教程','进阶内容','2026-03-02 10:00:00','2.gif',60,4,'',0),
('高级教程','高级内容','2026-03-03 10:00:00','3.gif',50,4,'',0);
insert into lockip(ip) values('192.0.2.1'),('192.0.2.2'),('192.0.2.3'),('192.0.2.4'),('192.0.2.5'),('192.0.2.6'),('192.0.2.7'),('192.0.2.8'),('192.0.2.9'),('192.0.2.10'),('127.0.0.66');
-- more admins: lockme / x and pwduser / old
insert into userdata(admin_name,admin_pwd) values('lockme','9DD4E461268C8034F5C8564E155C67A6'),('pwduser','149603E6C03516362A8DA23F624DB945');
